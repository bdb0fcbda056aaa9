using NetTopologySuite.IO.Esri;

namespace Solvelin.NetTopologySuiteContribSL.IO
{
    /// <summary>
    /// The shape type of a shapefile.
    /// </summary>
    public class ShapefileHeader
    {
        public ShapeType ShapeType { get; set; }
    }
}
