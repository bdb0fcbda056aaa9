/*
 * Routes layer menu actions for shapefile layers to callbacks supplied by the caller. Execute
 * matches the action string against a fixed set of names and invokes the matching delegate with
 * the layer cast to ShapefileLayerProxy; an unknown action string or an unset delegate does
 * nothing.
 */
#region usings

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Solvelin.WPFTools;
using Solvelin.WebGIS.Kernel.GService;
using Solvelin.WebGIS.Kernel.Interfaces;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.ShpEditor.Export.Data;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using Point = System.Windows.Point;
using Polyline = ESRI.ArcGIS.Client.Geometry.Polyline;

#endregion

namespace Solvelin.WebGIS.Kernel.ShpEditor
{
    public class ShapefileLayerProxyHandlerDef : ICustomLayerHandlerDef
    {
        /// <summary>
        /// Each callback is optional, since Execute checks for null before invoking it.
        /// </summary>
        public Action<ShapefileLayerProxy> OnShowShpAttributes { get; set; }
        public Action<ShapefileLayerProxy> OnStartEditing { get; set; }
        public Action<ShapefileLayerProxy> OnStopEditing { get; set; }
        public Action<ShapefileLayerProxy> OnShapesToGLEdit { get; set; }
        public Action<ShapefileLayerProxy> OnSaveSHP { get; set; }
        public Action<ShapefileLayerProxy> OnClearSelection { get; set; }
        public Action<ShapefileLayerProxy> OnChangeColor { get; set; }

        /// <summary>
        /// The as cast yields null when cLayer is not a ShapefileLayerProxy, so a callback can
        /// receive null and has to handle it.
        /// </summary>
        public void Execute(IMapLayerProxy cLayer, string cAction)
        {
            // Action names are compared by exact, case-sensitive string matching.
            switch (cAction)
            {
                case "ShowAttributes":
                    if (OnShowShpAttributes != null)
                        OnShowShpAttributes(cLayer as ShapefileLayerProxy);
                    break;

                case "ShapesToGLEdit":
                    if (OnShapesToGLEdit != null)
                        OnShapesToGLEdit(cLayer as ShapefileLayerProxy);
                    break;

                case "SaveSHP":
                    if (OnSaveSHP != null)
                        OnSaveSHP(cLayer as ShapefileLayerProxy);
                    break;

                case "StartEditing":
                    if (OnStartEditing != null)
                        OnStartEditing(cLayer as ShapefileLayerProxy);
                    break;

                case "StopEditing":
                    if (OnStopEditing != null)
                        OnStopEditing(cLayer as ShapefileLayerProxy);
                    break;

                case "ClearSelection":
                    if (OnClearSelection != null)
                        OnClearSelection(cLayer as ShapefileLayerProxy);
                    break;

            }
        }
    }
}
