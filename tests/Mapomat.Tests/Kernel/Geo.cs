/*
 * Builds an ESRI PointCollection from a flat list of x, y values for the kernel tests.
 */
using ESRI.ArcGIS.Client.Geometry;

namespace Mapomat.Tests.Kernel
{
    internal static class Geo
    {
        /// <summary>A point collection from x, y pairs.</summary>
        internal static PointCollection Points(params double[] xy)
        {
            var pc = new PointCollection();
            // Reads pairs, so (0, 0, 10, 0) gives two points; the array should hold an even count.
            for (int i = 0; i < xy.Length; i += 2)
                pc.Add(new MapPoint(xy[i], xy[i + 1]));
            return pc;
        }
    }
}
