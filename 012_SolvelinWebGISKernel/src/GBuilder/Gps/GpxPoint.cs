namespace Solvelin.WebGIS.Kernel.GBuilder.Gps
{
    /// <summary> A GPX point: WGS 84 latitude and longitude in degrees. </summary>
    public class GpxPoint
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
