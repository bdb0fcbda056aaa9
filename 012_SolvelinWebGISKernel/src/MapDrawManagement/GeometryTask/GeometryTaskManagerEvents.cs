/*
 * Event argument types for geometry task notifications: an empty base class and a subclass that
 * carries a map proxy, a list of geometries and a copy flag.
 */
using System;
using System.Collections.Generic;

using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Kernel.MapDrawManagement.GeometryTask
{
    public class GeometryTaskManagerEvents : EventArgs
    {

    }

    public class GeometryTaskManagerTopologyErrorsEventArgs : GeometryTaskManagerEvents
    {
        public Solvelin.WebGIS.Kernel.Map.MapProxy Map { set; get; }
        public IList<Geometry> Geometries { set; get; }
        public bool CopyItems { set; get; }
    }
}
