/*
 * Wraps a GeometryEditor so that the selected graphic of a drawing layer can be edited, passing
 * the editor's edit events out through GeometryEditCallback and start notices through
 * StartEditingCallback. EnableEditing stores the layer and hooks its left-click handler, which
 * clears the map selection and selects only the clicked graphic. StartEditing then gives the first
 * selected graphic to the editor, together with the map and MapProxy.GLEdit. StopEditing, Reset
 * and TryStopEditGraphic end editing through the editor's StopEditing, while DisableEditing only
 * unhooks the click handler from the stored layer.
 */
#region

using System;
using System.Linq;
using System.Windows;
using Solvelin.WebGIS.Kernel.Map;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;

#endregion

namespace Solvelin.WebGIS.Kernel.MapDrawManagement.GEditor
{
    internal class GeometryEditorProxy
    {
        /// <summary>
        ///     Map Proxy reference
        /// </summary>
        internal MapProxy MapProxy { get; private set; }

        /// <summary>
        ///     geometry editor
        /// </summary>
        private readonly GeometryEditor _GeometryEditor;

        /// <summary>
        /// overriden from MapDrawManager
        /// start editing callback
        /// </summary>
        internal Action<MapDrawManagerGEditorEventArgs> StartEditingCallback { get; set; }

        /// <summary>
        /// overriden from MapDrawManager
        /// geometry editing event callback
        /// </summary>
        internal Action<GeometryEditEventArgs> GeometryEditCallback { get; set; }

        /// <summary>
        ///     graphics layer holding edited graphic
        /// </summary>
        private GraphicsLayer _EditedLayer;

        #region public interface

        /// <summary>
        ///     currently edited graphic
        /// </summary>
        public Graphic CurrentGraphic
        {
            get { return _GeometryEditor.CurrentGraphic; }
        }

        #endregion

        public GeometryEditorProxy(MapProxy cMapProxy)
      {
         // The editor is built once and given Editor_GeometryEdit as its callback, so every edit
         // event it raises goes through that method to GeometryEditCallback.
         this._GeometryEditor = new GeometryEditor(new Action<GeometryEditEventArgs>(this.Editor_GeometryEdit));
         this.MapProxy = cMapProxy;
      }

        internal void RefreshCurrentShape()
            {
                // The refresh is skipped while the editor is not enabled.
                if (_GeometryEditor.IsEnabled)
                {
                    _GeometryEditor.RefreshCurrentShape();
                }
            }

        /// <summary>
        /// Leaves the click handler attached to the edited layer, so clicks keep changing the
        /// selection after editing stops.
        /// </summary>
        internal void Reset()
            {
            if (this._GeometryEditor != null)
            {
                _GeometryEditor.StopEditing();
            }
        }

        /// <summary>
        /// enables editing of drawings
        /// </summary>
        /// <param name="cLayer"></param>
        /// <param name="cCustomEditing"></param>
        internal void EnableEditing(GraphicsLayer cLayer, bool cCustomEditing)
        {
            // Unhooks the handler from the old layer before _EditedLayer is overwritten; otherwise
            // the old layer would go on reselecting graphics with no way left to detach it.
            DisableEditing();
            _GeometryEditor.CustomEditing = cCustomEditing;
            _EditedLayer = cLayer;
            if (_EditedLayer != null)
                {
                RefreshEditedLayerEvents(true);
                // Editing starts at once only if the new layer already holds a selected graphic,
                // yet StartEditing picks its graphic from GraphicsManager.SelectedGraphics, not
                // from this layer.
                if (_EditedLayer.Graphics.Where(x => x.Selected).Count() > 0)
                {
                    StartEditing();
                }
            }
        }

        /// <summary>
        /// disable editing of custom drawings
        /// </summary>
        internal void DisableEditing()
        {
            RefreshEditedLayerEvents(false);
        }

        /// <summary>
        /// refreshes graphiclayer events
        /// </summary>
        /// <param name="cSet"></param>
        private void RefreshEditedLayerEvents(bool cSet)
            {
            if (_EditedLayer != null)
                {
                // The handler is always removed first, so it is attached at most once even when
                // EnableEditing and StartEditing each call this with true.
                _EditedLayer.MouseLeftButtonDown -= GraphicsLayer_MouseLeftButtonDown;
                }
            if (cSet && _EditedLayer != null)
                {
                _EditedLayer.MouseLeftButtonDown += GraphicsLayer_MouseLeftButtonDown;
                }
            }

        /// <summary>
        /// overrides left mouse button down
        /// fixes point reselection
        /// </summary>
        private void GraphicsLayer_MouseLeftButtonDown(object sender, GraphicMouseButtonEventArgs args)
        {
            //mark clicks on points as handled
            if (args.Graphic.Geometry is MapPoint)
            {
                // Only clicks on point geometries are marked handled; the selection steps below
                // run for every clicked graphic.
                args.Handled = true;
            }
            //clear earlier selection
            MapProxy.GraphicsManager.ClearGraphicSelection();

            //select only the current graphic
            MapProxy.GraphicsManager.SelectGraphicMono(args.Graphic);
        }

        /// <summary>
        /// switches (geometry)editor to editing mode
        /// </summary>
        internal void StartEditing()
            {
            // Hooks the click handler again, but only when a layer was stored by EnableEditing.
            RefreshEditedLayerEvents(true);
            if (this.MapProxy != null && MapProxy.GraphicsManager.SelectedGraphics.Count > 0)
            {
                // Only the first selected graphic is edited; with three graphics selected, the
                // other two are left as they are.
                Graphic cEditGraphic = MapProxy.GraphicsManager.SelectedGraphics.First();

                this._GeometryEditor.StartEditing(MapProxy.Map, MapProxy.GLEdit, cEditGraphic);

                // The callback is raised only after the editor has been given the graphic, and
                // never when nothing is selected.
                if (StartEditingCallback != null)
                {
                    StartEditingCallback(new MapDrawManagerGEditorEventArgs() { EditedGraphic = cEditGraphic });
                }
            }
        }

        /// <summary>
        /// stops editing, returns edited graphic
        /// </summary>
        /// <returns></returns>
        internal MapDrawManagerGEditorEventArgs StopEditing()
            {
            //take current editing graphic
            Graphic cEditingGraphic = _GeometryEditor.CurrentGraphic;

            //stop and reset everything else
            Reset();

            //return
            return new MapDrawManagerGEditorEventArgs() { EditedGraphic = cEditingGraphic };
        }

        /// <summary>
        /// stops editing if the graphic is equal to currently edited one
        /// </summary>
        /// <param name="cGraphic"></param>
        internal void TryStopEditGraphic(Graphic cGraphic)
            {
            // Only the graphic the editor currently holds ends editing; passing any other graphic
            // leaves editing running.
            if (cGraphic == this._GeometryEditor.CurrentGraphic)
                {
                Reset();
              }
            }

        /// <summary>
        /// callback from geometry editor
        /// if editing is ending, this is callback for maptool
        /// </summary>
        /// <param name="e"></param>
        private void Editor_GeometryEdit(GeometryEditEventArgs e)
            {
            // Edit events are dropped when no callback has been assigned.
            if (GeometryEditCallback != null)
                {
                GeometryEditCallback(e);
            }
        }
    }
}
