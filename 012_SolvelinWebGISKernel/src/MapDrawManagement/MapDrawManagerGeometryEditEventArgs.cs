using System;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.GService.Result;

namespace Solvelin.WebGIS.Kernel.MapDrawManagement
{
    /// <summary>
    /// A drawn geometry was edited: the edited graphic as input and output of the result.
    /// </summary>
    public class MapDrawManagerGeometryEditEventArgs : EventArgs
    {
        public TaskResult EditResult { get; set; }
    }
}
