using System.Linq;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Kernel.GService.GeometrySupport
{
  /// <summary>
  /// Represents a hole in polygon. Derived from PointCollection.
  /// </summary>
  public class PolygonHole : PointCollection
  {
    /// <summary>
    /// Default constructor
    /// </summary>
    public PolygonHole() : base()
    { }

    public PolygonHole(PointCollection Points) : base()
    {
      foreach (var p in Points)
      {
        this.Add(p);
      }
    }
  }
}
