using System;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.GService.Result;

namespace Solvelin.WebGIS.Kernel.MapDrawManagement
{
    /// <summary>
    /// Features are being selected by the geometry drawn.
    /// </summary>
    public class MapDrawManagerFeatureSelectingEventArgs : EventArgs
    {
        public Geometry Geometry { get; set; }
    }
}
