/*
 * Makes a fresh NetTopologySuite geometry services instance the one all callers get.
 */
using NetTopologySuite;

namespace Solvelin.WebGIS.Kernel
{
    public static class GeoApiInitializer
    {
        public static void Initialize()
        {
            NtsGeometryServices.Instance = new NtsGeometryServices();
        }
    }
}
