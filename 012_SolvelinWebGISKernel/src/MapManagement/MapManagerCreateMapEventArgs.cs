/*
 * Reports a newly created map with its proxy, MapComponent view, name and ID. The constructor
 * fixes all four and they stay read-only afterwards. It derives from MapManagerEventArgs, so
 * handlers typed to the base class accept it too.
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
    public class MapManagerCreateMapEventArgs : MapManagerEventArgs
    {
        public MapProxy Map { get; private set; }
        public MapComponent MapComponent { get; private set; }
        public string MapName { get; private set; }
        public string MapID { get; private set; }

        public MapManagerCreateMapEventArgs(MapProxy cMap, MapComponent cMapComponent, string cMapName, string cMapID)
        {
            Map = cMap;
            MapComponent = cMapComponent;
            MapName = cMapName;
            MapID = cMapID;
        }
    }
}
