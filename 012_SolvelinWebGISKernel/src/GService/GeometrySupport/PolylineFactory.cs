/*
 * Splits an XPolyline into separate Polyline objects at the intersection points recorded on its
 * two-point segments. CreatePolylines walks parts and elements in order, collecting points in
 * _CurrentPointCollection and paths in _CurrentPolyline. Each split point closes the current
 * polyline into Output and starts the next path at that point. Without intersections, the source
 * geometry is the only output, unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Kernel.GService.GeometrySupport
{
  public class PolylineFactory
  {
    public List<Polyline> Output { get; private set; }

    private XPolyline _Source = null;

    private Polyline _CurrentPolyline = new Polyline();
    private PointCollection _CurrentPointCollection = new PointCollection();

    public PolylineFactory(XPolyline Source)
    {
      this._Source = Source;
      Output = new List<Polyline>();
    }

    public void CreatePolylines()
    {
      if (_Source.HasIntersections)
      {
        MapPoint currentPoint, startPoint, endPoint;
        foreach (XPolylinePart part in _Source.Parts)
        {
          if (part.HasIntersections)
          {
            for (int i = 0; i < part.Elements.Count; i++)
            {
              XPolylinePartElement element = part.Elements[i];
              startPoint = element.Geometry.Paths[0][0];
              endPoint = element.Geometry.Paths[0][1];
              if (element.HasIntersections)
              {
                var sortedIntersections = element.IntersectionPoints.OrderBy(pPair => pPair.Value);
                foreach (var item in sortedIntersections)
                {
                  currentPoint = item.Key;
                  // A split at the segment start closes everything collected so far, and the new
                  // path begins at that point.
                  if (GeometryHelper.PointsEquals(currentPoint, startPoint))
                  {
                    this.CreatePolyline();
                    startPoint = currentPoint;
                    AppendPoint(startPoint);
                    continue;
                  }
                  if (GeometryHelper.PointsEquals(currentPoint, endPoint))
                  {
                    if (_CurrentPointCollection.Count == 0)
                    {
                      AppendPoint(startPoint);
                    }
                    AppendPoint(endPoint);
                    this.CreatePolyline();
                    continue;
                  }
                  if (_CurrentPointCollection.Count == 0)
                  {
                    AppendPoint(startPoint);
                  }
                  AppendPoint(currentPoint);
                  this.CreatePolyline();
                  startPoint = currentPoint;
                  AppendPoint(startPoint);
                }
                if (_CurrentPointCollection.Count == 1)
                {
                  AppendPoint(endPoint);
                }
              }
              else
              {
                AppendPoint(startPoint);
                AppendPoint(endPoint);
              }
            }
            AppendPointCollection();
          }
          else
          {
            // A part without intersections adds its first path unchanged to the polyline being
            // built.
            _CurrentPolyline.Paths.Add(part.Geometry.Paths[0]);
          }
        }

        CreatePolyline();
      }
      else
      {
        Output.Add(_Source.Geometry);
      }
    }

    /// <summary>
    /// Skipping a point equal to the last stored one lets consecutive segments share their joint
    /// vertex without repeating it; stored points are clones.
    /// </summary>
    private void AppendPoint(MapPoint Point)
    {
      if (_CurrentPointCollection.Count > 0 && GeometryHelper.PointsEquals(_CurrentPointCollection[_CurrentPointCollection.Count - 1], Point))
      {
        return;
      }
      _CurrentPointCollection.Add(Point.Clone());
    }

    private void AppendPointCollection()
    {
      // A collection with fewer than two points is dropped, but it is reset in every case.
      if (_CurrentPointCollection.Count > 1)
      {
        GeometryHelper.SerializePointCollection(_CurrentPointCollection, null);
        _CurrentPolyline.Paths.Add(_CurrentPointCollection);
      }
      _CurrentPointCollection = new PointCollection();
    }

    private void CreatePolyline()
    {
      AppendPointCollection();
      if (_CurrentPolyline.Paths.Count > 0)
      {
        Output.Add(_CurrentPolyline);
      }
      _CurrentPolyline = new Polyline();
    }

  }
}
