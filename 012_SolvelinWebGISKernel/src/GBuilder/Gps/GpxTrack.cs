/*
 * Holds a GPX track as a list of segments and flattens their points into one collection, losing
 * the segment boundaries.
 */
using System.Collections.Generic;
using System.Linq;

namespace Solvelin.WebGIS.Kernel.GBuilder.Gps
{
    /// <summary> An XML wrapper for a GPX 1.1 trk element. </summary>
    public class GpxTrack : GpxTrackOrRoute
    {
        #region Properties
        /// <summary> Represents GPS track segments?(could be multiple due to a hiatus in reception from a GPS satellite signal) </summary>
        private List<GpxTrackSegment> Segments_ = new List<GpxTrackSegment>(1);
        /// <summary>
        /// There is no setter; segments are added to this list, which is never replaced.
        /// </summary>
        public IList<GpxTrackSegment> Segments { get { return Segments_; } }
        #endregion

        #region Methods

        /// <summary> Returns a flattened collection of all points contained. </summary>
        public override GpxPointCollection<GpxPoint> ToGpxPoints()
        {
            GpxPointCollection<GpxPoint> gpxPoints = new GpxPointCollection<GpxPoint>();
            GpxPointCollection<GpxPoint> segPts;
            foreach (var segment in this.Segments_)
            {
                // Each segment's points, as returned by its collection's ToGpxPoints, are appended
                // in segment order. An empty Segments list gives an empty collection.
                segPts = segment.TrackPoints.ToGpxPoints();
                foreach (var segPt in segPts)
                {
                    gpxPoints.Add(segPt);
                }
            }
            return gpxPoints;
        }
        #endregion
    }
}
