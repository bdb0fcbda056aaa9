/*
 * Handler signature for map proxy events, with MapEventArgs as the event data.
 */
namespace Solvelin.WebGIS.Kernel.Map
{
    public delegate void MapProxyEventHandler(MapProxy sender, MapEventArgs e);
}
