/*
 * Handler signature for events raised by a map layer proxy, which passes itself as sender.
 */
using System;

namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
    public delegate void MapLayerProxyEventHandler(MapLayerProxy sender, EventArgs e);
}
