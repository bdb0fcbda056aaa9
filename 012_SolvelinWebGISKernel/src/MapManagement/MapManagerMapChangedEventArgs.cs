using System;
using System.Collections.Generic;
using System.Windows;
using ESRI.ArcGIS.Client;
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.Map.UC;

namespace Solvelin.WebGIS.Kernel.MapManagement
{
    /// <summary>
    /// The active map changed: the new one (null when none) with its ID and view, and the previous one.
    /// </summary>
    public class MapManagerMapChangedEventArgs : MapManagerEventArgs
    {
        public string ActiveMapID { get; private set; }
        public MapProxy ActiveMap { get; private set; }
        public MapProxy PreviousMap { get; private set; }
        public FrameworkElement ActiveMapComponent { get; private set; }

        public MapManagerMapChangedEventArgs(string cActiveMapID, MapProxy cActiveMap, MapProxy cPreviousMap, FrameworkElement cActiveMapComponent)
        {
            ActiveMapID = cActiveMapID;
            ActiveMap = cActiveMap;
            PreviousMap = cPreviousMap;
            ActiveMapComponent = cActiveMapComponent;
        }
    }
}
