/*
 * Checks map geometries in two ways. CheckTopology converts polylines and polygons to
 * NetTopologySuite geometries and runs IsValidOp, reporting the failure message and location. The
 * CheckGeometry overloads only test for enough distinct vertices per point collection and a large
 * enough extent. Polygons are validated ring by ring before the whole shape.
 */
using System.Collections.Generic;
using NetTopologySuite.Operation.Valid;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Kernel.GService.GeometrySupport
{
  public class GeometryValidator
  {
    public static bool CheckTopology(Geometry Geom, out IList<MapPoint> Errors, out string Message)
    {
      Errors = new List<MapPoint>();
      Message = string.Empty;
      bool result = true;

      // Each ring is wrapped in its own one-ring polygon so ring-level faults are found. Error
      // points from all failing rings are gathered, but Message keeps only the last failing ring's
      // text.
      if (Geom is Polygon)
      {
        foreach (var ring in ((Polygon)Geom).Rings)
        {
          IList<MapPoint> errors = new List<MapPoint>();
          string message = string.Empty;
          Polygon singleRingPolygon = new Polygon { Rings = new System.Collections.ObjectModel.ObservableCollection<PointCollection> { ring } };
          if (CheckTopologyW(singleRingPolygon, out errors, out message) == false)
          {
            result = false;
            Message = message;
            foreach (MapPoint e in errors)
            {
              Errors.Add(e);
            }
          }
        }
      }
      // The whole geometry is checked only when every ring passed; this call replaces Errors and
      // Message rather than adding to them.
      if (result)
      {
        result = CheckTopologyW(Geom, out Errors, out Message);
      }
      return result;
    }

    /// <summary>
    /// Types other than Polyline and Polygon are not converted and return true with no errors. A
    /// failure adds at most one point, taken from the validation error's coordinate when it has
    /// one.
    /// </summary>
    private static bool CheckTopologyW(Geometry Geom, out IList<MapPoint> Errors, out string Message)
    {
      Errors = new List<MapPoint>();
      Message = string.Empty;
      bool result = true;
      NetTopologySuite.Geometries.Geometry geom = null;
      if (Geom is Polyline)
      {
        geom = NTS.GeometryConverter.ToNTSGeometry(Geom as Polyline);
      }
      else if (Geom is Polygon)
      {
        geom = NTS.GeometryConverter.ToNTSGeometry(Geom as Polygon);
      }
      if (geom != null)
      {
        var validator = new IsValidOp(geom);
        if (!validator.IsValid)
        {
          result = false;
          Message = validator.ValidationError.Message;
          if (validator.ValidationError.Coordinate != null)
          {
            Errors.Add(NTS.GeometryConverter.ToAGSGeometry(validator.ValidationError.Coordinate));
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Returns false for null and for any type not handled below, such as Envelope. A null Paths or
    /// Rings collection does not fail the vertex test.
    /// </summary>
    public static bool CheckGeometry(Geometry Geom)
    {
      bool result = false;
      if(Geom != null)
      {
        if (Geom is MapPoint)
        {
          result = true;
        }
        else if (Geom is MultiPoint)
        {
          result = CheckGeometry((Geom as MultiPoint).Points, GeometryType.MultiPoint);
        }
        else if (Geom is Polyline)
        {
          result = true;
          if ((Geom as Polyline).Paths != null)
          {
            foreach (PointCollection pCollection in (Geom as Polyline).Paths)
            {
              if (!CheckGeometry(pCollection, GeometryType.Polyline))
              {
                result = false;
                break;
              }
            }
          }
        }
        else if (Geom is Polygon)
        {
          result = true;
          if ((Geom as Polygon).Rings != null)
          {
            foreach (PointCollection pCollection in (Geom as Polygon).Rings)
            {
              if (!CheckGeometry(pCollection, GeometryType.Polygon))
              {
                result = false;
                break;
              }
            }
          }
        }
        // Every type but MapPoint also needs an extent at least 0.01 wide or high. A line from
        // (0,0) to (0.005,0.005) fails, while one from (0,0) to (1,0) passes.
        if (!(Geom is MapPoint))
        {
          if (Geom.Extent == null || (Geom.Extent.Width < 0.01 && Geom.Extent.Height < 0.01))
          {
            result = false;
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Needs one distinct vertex for MultiPoint, two for Polyline and three for Polygon; any other
    /// GeometryType gives false. The scan stops once the minimum is met, so a path [A, A, B] builds
    /// [A], then [A, B], and returns true.
    /// </summary>
    public static bool CheckGeometry(PointCollection PCollection, GeometryType GType)
    {
      bool result = false;
      if (PCollection != null)
      {
        List<MapPoint> points = new List<MapPoint>();
        switch (GType)
        {
          case GeometryType.MultiPoint:
            {
              if (PCollection.Count > 0)
              {
                result = true;
              }
            }
            break;
          case GeometryType.Polyline:
            {
              if (PCollection.Count > 1)
              {
                foreach (var p in PCollection)
                {
                  if (!CheckPointPresence(points, p))
                  {
                    points.Add(p); //count distinct points
                  }
                  if (points.Count > 1)
                  {
                    result = true;
                    break;
                  }
                }
              }
            }
            break;
          case GeometryType.Polygon:
            {
              if (PCollection.Count > 2)
              {
                foreach (var p in PCollection)
                {
                  if (!CheckPointPresence(points, p))
                  {
                    points.Add(p); //count distinct points
                  }
                  if (points.Count > 2)
                  {
                    result = true;
                    break;
                  }
                }
              }
            }
            break;
        }
      }

      return result;
    }

    /// <summary>
    /// Compares by GeometryHelper.PointsEquals, not by reference; the list searched holds at most
    /// three points.
    /// </summary>
    private static bool CheckPointPresence(List<MapPoint> PCollection, MapPoint Point)
    {
      foreach (MapPoint p in PCollection)
      {
        if (GeometryHelper.PointsEquals(p, Point))
        {
          return true;
        }
      }
      return false;
    }
  }
}
