/*
 * Defines event argument types for map notifications, all derived from MapEventArgs, which adds
 * nothing to EventArgs itself. Each subclass carries the object its event concerns: an extent
 * change paired with the map scale, a graphics layer, a layer proxy, or a service layer proxy with
 * one of its sublayers.
 */
using System;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using ESRI.ArcGIS.Client;

namespace Solvelin.WebGIS.Kernel.Map
{
    public class MapEventArgs : EventArgs
    {
        public MapEventArgs() : base() { }
    }

    public class MapExtentEventArgs : MapEventArgs
    {
        public ExtentEventArgs ExtentArgs { get; set; }
        public double MapScale { get; set; }

        /// <summary>
        /// Stores both values as passed; nothing checks that MapScale belongs to the extent in
        /// ExtentArgs.
        /// </summary>
        public MapExtentEventArgs(ExtentEventArgs ExtentArgs, double MapScale)
            : base()
        {
            this.ExtentArgs = ExtentArgs;
            this.MapScale = MapScale;
        }
    }

    public class MapDefaultLayerEventArgs : MapEventArgs
    {
        public GraphicsLayer TargetLayer { get; set; }

        public MapDefaultLayerEventArgs()
            : base()
        {
        }
    }

    public class MapLayerEventArgs : MapEventArgs
    {
        public MapLayerProxy TargetServiceLayer { get; set; }

        public MapLayerEventArgs()
            : base()
        {
        }
    }

    public class MapSubLayerEventArgs : MapEventArgs
    {
        public ServiceLayerProxy TargetServiceLayer { get; set; }
        public SubLayer TargetSubLayer { get; set; }

        public MapSubLayerEventArgs(ServiceLayerProxy Layer, SubLayer SubLayer)
            : base()
        {
            TargetServiceLayer = Layer;
            TargetSubLayer = SubLayer;
        }
    }
}
