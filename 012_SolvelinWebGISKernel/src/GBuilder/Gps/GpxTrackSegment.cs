namespace Solvelin.WebGIS.Kernel.GBuilder.Gps
{
    /// <summary> An XML wrapper for a GPX 1.1 trkseg element. </summary>
    public class GpxTrackSegment
    {
        #region Fields

        /// <summary> Represents GPS track points belonging to this segment. </summary>
        private GpxPointCollection<GpxTrackPoint> TrackPoints_ = new GpxPointCollection<GpxTrackPoint>();
        /// <summary> Represents GPS track points belonging to this segment. </summary>
        public GpxPointCollection<GpxTrackPoint> TrackPoints { get { return TrackPoints_; } }
        #endregion
    }
}
