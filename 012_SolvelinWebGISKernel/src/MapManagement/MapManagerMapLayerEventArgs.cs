/*
 * Pairs a map proxy with a layer proxy for the map manager's layer events; the raiser sets both
 * properties after construction.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using ESRI.ArcGIS.Client;
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.Map.UC;

namespace Solvelin.WebGIS.Kernel.MapManagement
{
    public class MapManagerMapLayerEventArgs : MapManagerEventArgs
    {
        public MapProxy TargetMap { get; set; }
        public MapLayerProxy TargetMapLayerProxy { get; set; }
    }
}
