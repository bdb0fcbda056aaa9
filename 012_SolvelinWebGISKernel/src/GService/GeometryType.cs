namespace Solvelin.WebGIS.Kernel.GService
{
    /// <summary>
    /// Geometry kinds a shapefile can hold.
    /// </summary>
    public enum GeometryType
    {
        Point,
        MultiPoint,
        Polyline,
        Polygon
    }
}
