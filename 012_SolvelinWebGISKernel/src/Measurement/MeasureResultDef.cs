using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Kernel.Measurement
{
    /// <summary>
    /// 測定結果: lengths in map units (metres), area in square map units.
    /// </summary>
    public class MeasureResultDef
    {
        public bool ShowDetails { get; set; }
        public MeasureResultType ResultType { get; set; }
        public MapPoint[] Points { get; set; }
        public string Description { get; set; }
        public double SegmentLength { get; set; }
        public double TotalLength { get; set; }
        public double TotalArea { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Radius { get; set; }
    }
}
