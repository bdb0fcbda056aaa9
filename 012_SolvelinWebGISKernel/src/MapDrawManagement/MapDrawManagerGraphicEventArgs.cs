using System;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.GService.Result;

namespace Solvelin.WebGIS.Kernel.MapDrawManagement
{
    /// <summary>
    /// A graphic was added to the map.
    /// </summary>
    public class MapDrawManagerGraphicEventArgs : EventArgs
    {
        public Graphic Graphic { get; set; }
    }
}
