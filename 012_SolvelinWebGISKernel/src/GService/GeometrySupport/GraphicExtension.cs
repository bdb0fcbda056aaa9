/*
 * Copies a Graphic into a new one: each attribute key and value is added, the geometry is cloned
 * with Geometry.Clone, and the same Symbol object is reused.
 */
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client;

namespace Solvelin.WebGIS.Kernel.GService.GeometrySupport
{
  public static class GraphicExtension
  {
    public static Graphic Clone(this Graphic Graphic)
    {
      Graphic result = new Graphic();
      foreach (var a in Graphic.Attributes)
      {
        result.Attributes.Add(a.Key, a.Value);
      }
      result.Geometry = Geometry.Clone(Graphic.Geometry);
      result.Symbol = Graphic.Symbol;

      return result;
    }
  }
}
