/*
 * Holds a GPX route as an ordered collection of route points and flattens it, together with each
 * point's inserted points, into one point collection.
 */
namespace Solvelin.WebGIS.Kernel.GBuilder.Gps
{
    /// <summary> An XML wrapper for a GPX 1.1 rte element. </summary>
    public class GpxRoute : GpxTrackOrRoute
    {
        #region Fields
        /// <summary> Represents GPS waypoints along the route. </summary>
        private GpxPointCollection<GpxRoutePoint> RoutePoints_ = new GpxPointCollection<GpxRoutePoint>();
        #endregion

        #region Properties

        /// <summary> Represents GPS waypoints along the route. </summary>
        public GpxPointCollection<GpxRoutePoint> RoutePoints { get { return RoutePoints_; } }

        #endregion

        #region Methods
        /// <summary> Returns a flattened collection of all points contained, including the points inserted into each route point. </summary>
        public override GpxPointCollection<GpxPoint> ToGpxPoints()
        {
            // A new collection is built on every call, so changes to it don't reach RoutePoints.
            GpxPointCollection<GpxPoint> gpxPoints = new GpxPointCollection<GpxPoint>();
            foreach (var rtept in this.RoutePoints_)
            {
                gpxPoints.Add(rtept);
                // Each route point is followed at once by its own inserted points. For example,
                // route points A (with a1 and a2) and B give A, a1, a2, B.
                foreach (var supplementalPoint in rtept.RoutePoints)
                {
                    gpxPoints.Add(supplementalPoint);
                }
            }
            return gpxPoints;
        }

        #endregion
    }
}
