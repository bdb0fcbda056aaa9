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
    /// A map is being deactivated.
    /// </summary>
    public class MapManagerMapDeactivateEventArgs : MapManagerMapChangedEventArgs
    {
        public MapManagerMapDeactivateEventArgs(string cActiveMapID, MapProxy cActiveMap, MapProxy cPreviousMap, FrameworkElement cActiveMapComponent)
            : base(cActiveMapID, cActiveMap, cPreviousMap, cActiveMapComponent)
        {
        }
    }
}
