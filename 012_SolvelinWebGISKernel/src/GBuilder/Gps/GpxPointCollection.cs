using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Solvelin.WebGIS.Kernel.GBuilder.Gps
{
    /// <summary> An ordered collection of GPX points. </summary>
    public class GpxPointCollection<T> : Collection<T> where T : GpxPoint
    {
        public GpxPointCollection() { }

        public GpxPointCollection(IList<T> Points) : base(new List<T>(Points)) { }

        /// <summary> The same points as a new collection of plain GPX points. </summary>
        public GpxPointCollection<GpxPoint> ToGpxPoints()
        {
            GpxPointCollection<GpxPoint> points = new GpxPointCollection<GpxPoint>();
            foreach (T point in this)
            {
                points.Add(point);
            }
            return points;
        }
    }
}
