using System;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.GService.Result;

namespace Solvelin.WebGIS.Kernel.MapDrawManagement
{
    /// <summary>
    /// A geometry was drawn on the map.
    /// </summary>
    public class MapDrawManagerDrawCompleteEventArgs : EventArgs
    {
        public Geometry Geometry { get; set; }
    }
}
