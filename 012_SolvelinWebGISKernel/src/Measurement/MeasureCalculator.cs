using System;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Kernel.Measurement
{
    /// <summary>
    /// 測定計算 in the plane of the map (S-JTSK metres).
    /// </summary>
    public static class MeasureCalculator
    {
        public static double CalculateDistance(MapPoint From, MapPoint To)
        {
            if (From == null || To == null)
                return 0;
            return Math.Sqrt((To.X - From.X) * (To.X - From.X) + (To.Y - From.Y) * (To.Y - From.Y));
        }

        /// <summary>
        /// The length of the last segment.
        /// </summary>
        public static double CalculateSegmentLength(PointCollection Points)
        {
            if (Points == null || Points.Count < 2)
                return 0;
            return CalculateDistance(Points[Points.Count - 2], Points[Points.Count - 1]);
        }

        /// <summary>
        /// The length of the line through the points; a closed one has also the segment back to the first.
        /// </summary>
        public static double CalculateTotalLength(PointCollection Points, bool Closed)
        {
            if (Points == null || Points.Count < 2)
                return 0;
            double length = 0;
            for (int i = 1; i < Points.Count; i++)
                length += CalculateDistance(Points[i - 1], Points[i]);
            if (Closed)
                length += CalculateDistance(Points[Points.Count - 1], Points[0]);
            return length;
        }

        /// <summary>
        /// The area the points enclose (the shoelace formula), whatever their order.
        /// </summary>
        public static double CalculateTotalArea(PointCollection Points)
        {
            if (Points == null || Points.Count < 3)
                return 0;
            double twice = 0;
            for (int i = 0; i < Points.Count; i++)
            {
                MapPoint a = Points[i], b = Points[(i + 1) % Points.Count];
                twice += a.X * b.Y - b.X * a.Y;
            }
            return Math.Abs(twice) / 2;
        }
    }
}
