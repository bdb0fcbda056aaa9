/*
 * Builds a circle as an ordinary Polygon whose single ring holds 72 points spaced 5° apart, plus a
 * copy of the first point to close it. A null centre or a radius of zero or less leaves the
 * polygon with no rings.
 */
using System;
using System.Linq;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Kernel.Measurement
{
    /// <summary>
    /// 圓: a polygon of one closed ring of 72 segments around the centre.
    /// </summary>
    public class Circle : Polygon
    {
        private const int Segments = 72;

        public Circle(MapPoint Center, double Radius)
        {
            if (Center == null || Radius <= 0)
                return;
            // Point i lies at angle 2π·i/72; i = 0 gives (X + Radius, Y), and i = 18 gives (X, Y +
            // Radius).
            var ring = new PointCollection(Enumerable.Range(0, Segments).Select(i => new MapPoint(
                Center.X + Radius * Math.Cos(2 * Math.PI * i / Segments),
                Center.Y + Radius * Math.Sin(2 * Math.PI * i / Segments))));
            // A clone of the first point closes the ring, so it holds 73 points; the closing
            // segment then adds nothing extra when lengths treat the ring as closed.
            ring.Add(ring[0].Clone());
            Rings.Add(ring);
            SpatialReference = Center.SpatialReference;
        }
    }
}
