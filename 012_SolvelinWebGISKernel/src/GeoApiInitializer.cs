/*
 * Makes NetTopologySuite the geometry services instance that GeoAPI hands to all callers.
 */
using GeoAPI;
using NetTopologySuite;

namespace Solvelin.WebGIS.Kernel
{
    public static class GeoApiInitializer
    {
        public static void Initialize()
        {
            GeometryServiceProvider.Instance = new NtsGeometryServices();
        }
    }
}
