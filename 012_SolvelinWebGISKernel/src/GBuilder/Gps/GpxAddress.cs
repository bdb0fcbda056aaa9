namespace Solvelin.WebGIS.Kernel.GBuilder.Gps
{
    /// <summary> Street address of a waypoint (GPX waypoint extension). </summary>
    public class GpxAddress
    {
        public string StreetAddress { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string PostalCode { get; set; }
    }
}
