namespace Solvelin.WebGIS.Kernel.GBuilder.Gps
{
    /// <summary> What a GPX route and a GPX track have in common. </summary>
    public abstract class GpxTrackOrRoute
    {
        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary> All the points in order, as one collection. </summary>
        public abstract GpxPointCollection<GpxPoint> ToGpxPoints();
    }
}
