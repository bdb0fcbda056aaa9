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
    /// A map is being deactivated: it is the ActiveMap of these arguments until the change is done.
    /// </summary>
    public class MapManagerMapDeactivateEventArgs : MapManagerMapChangedEventArgs
    {
        public MapManagerMapDeactivateEventArgs(string cMapID, MapProxy cMap, FrameworkElement cMapComponent)
            : base(cMapID, cMap, null, cMapComponent)
        {
        }
    }
}
