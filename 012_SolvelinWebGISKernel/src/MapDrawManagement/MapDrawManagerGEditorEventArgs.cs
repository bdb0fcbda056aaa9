using System;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.GService.Result;

namespace Solvelin.WebGIS.Kernel.MapDrawManagement
{
    /// <summary>
    /// The vertex editing of a graphic starts or stops.
    /// </summary>
    public class MapDrawManagerGEditorEventArgs : EventArgs
    {
        public Graphic EditedGraphic { get; set; }
    }
}
