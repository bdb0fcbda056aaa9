using System.Collections.Generic;

namespace Solvelin.WebGIS.Kernel.GBuilder.Gps
{
    /// <summary> Reperezentuje data z rozsiritelne GPS znacky na bode route </summary>
    public class GpxRoutePoint : GpxWayPoint
    {
        #region Private Fields
        /// <summary> Points inserted when a GPS route is recalculated. </summary>
        private List<GpxPoint> Points_ = new List<GpxPoint>(0);
        #endregion

        #region Properties
        /// <summary> Points inserted when a GPS route is recalculated. </summary>
        public IList<GpxPoint> RoutePoints { get { return Points_; } }

        /// <summary> Returns true if route point extensions are necessary. </summary>
        public bool HasRoutePointExtensions { get { return this.RoutePoints.Count != 0; } }
        #endregion
    }
}
