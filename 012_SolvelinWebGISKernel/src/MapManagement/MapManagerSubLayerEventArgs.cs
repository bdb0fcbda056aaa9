/*
 * Points at one sub-layer through three references: the map proxy, the service layer proxy and the
 * SubLayer itself. The constructor sets all three and their setters are private, so handlers see a
 * fixed target.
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
    public class MapManagerSubLayerEventArgs : MapManagerEventArgs
    {
        public MapProxy TargetMap { get; private set; }
        public ServiceLayerProxy TargetServiceLayer { get; private set; }
        public SubLayer TargetSubLayer { get; private set; }

        public MapManagerSubLayerEventArgs(MapProxy cMap, ServiceLayerProxy cServiceLayer, SubLayer cSubLayer)
        {
            TargetMap = cMap;
            TargetServiceLayer = cServiceLayer;
            TargetSubLayer = cSubLayer;
        }
    }
}
