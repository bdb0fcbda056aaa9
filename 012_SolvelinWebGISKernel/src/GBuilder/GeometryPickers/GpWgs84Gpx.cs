/*
 * Exchanges points with GPX documents in WGS 84. Export converts every vertex of every geometry
 * back from map coordinates and writes it as a GPX waypoint. Import reads waypoints, route points
 * and track points alike and turns each into a transformed map point, so routes and tracks come
 * back as separate points. LatLonOrder is false for this picker, so no axes are swapped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Solvelin.WebGIS.Kernel.CoordTransformations;
using Solvelin.WebGIS.Kernel.GBuilder.CoordFormaters;
using Solvelin.WebGIS.Kernel.GBuilder.Gps;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Kernel.GBuilder.GeometryPickers
{
  public class GpWgs84Gpx : GeometryPicker
  {
    protected bool LatLonOrder { get; set; }
    private SjtskWgs84CoordTransformer _Transformer = new SjtskWgs84CoordTransformer();

    public GpWgs84Gpx()
    {
      FileExtension = "gpx";
      Formats = new ICoordFormater[]
      {
        new CfDecimal(),
      };
      CurrentFormat = Formats[0];
      LatLonOrder = false;
      Name = "GPX";
      Description = "GPX - WGS 84 (geographic 2D) [EPSG:4326]";
      UserModes = new GBuilderUserMode[] { default(GBuilderUserMode), GBuilderUserMode.Gpx };
    }

    public override string GetText(IEnumerable<Geometry> Geometries)
    {
      string _Ret = string.Empty;

      MapPoint _Point;
      using (MemoryStream cMS = new MemoryStream())
      {
        using (GpxWriter cWr = new GpxWriter(cMS))
        {
          foreach (var _Geometry in Geometries)
          {
            foreach (var point in _Geometry.ToPointCollection())
            {
              _Point = _Transformer.InverseTransformNormalized(point);
              cWr.WriteWayPoint(new GpxWayPoint()
                { Longitude = _Point.X, Latitude = _Point.Y });
            }
          }
        }
        // The bytes are read after the writer's using block has ended, so everything the writer
        // produced up to its disposal is included; ToArray also works on a closed MemoryStream.
        var arr = cMS.ToArray();
        _Ret = Encoding.UTF8.GetString(arr, 0, arr.Length); 
      }

      return _Ret;
    }

    public override Geometry[] GetGeometries(string Source)
    {
      List<Geometry> _Ret = new List<Geometry>();

      try
      {
        StringBuilder cSBSkipped = new StringBuilder();
        // The text is encoded as UTF-8 bytes so the reader can take it as a stream.
        using (MemoryStream cMS = new MemoryStream(Encoding.UTF8.GetBytes(Source)))
        {
          using (GpxReader cRdr = new GpxReader(cMS))
          {
            // Each Read may expose a waypoint, a route and a track, and every one that is present
            // is handled in the same pass.
            while (cRdr.Read())
            {
              if (cRdr.WayPoint != null)
              {
                AppendPoint(cSBSkipped, _Ret, cRdr.WayPoint.Longitude, cRdr.WayPoint.Latitude);
              }

              if (cRdr.Route != null && cRdr.Route.RoutePoints.Count > 0)
              {
                foreach (var item in cRdr.Route.RoutePoints)
                {
                  AppendPoint(cSBSkipped, _Ret, item.Longitude, item.Latitude);
                }
              }

              if (cRdr.Track != null && cRdr.Track.ToGpxPoints().Count > 0)
              {
                foreach (var item in cRdr.Track.ToGpxPoints())
                {
                  AppendPoint(cSBSkipped, _Ret, item.Longitude, item.Latitude);
                }
              }
            }
          }
        }

        ShowSkippedRecords(cSBSkipped.ToString());
      }
      catch (Exception ex)
      {
        ShowErrMessage(ex);
      }

      return _Ret.ToArray();
    }

    /// <summary>
    /// Builds a point with X = longitude and Y = latitude, swaps the axes only when LatLonOrder is
    /// set, then passes it to GeometryTransformer.TransformGeometry with the shared transformer.
    /// </summary>
    private void AppendPoint(StringBuilder cSB, List<Geometry> cGeometries, double cLongitude, double cLatitude)
    {
      Geometry _Geometry = new ESRI.ArcGIS.Client.Geometry.MapPoint(cLongitude, cLatitude);

      if (LatLonOrder)
      {
        _Geometry = _Geometry.ReverseXY(1);
      }

      GeometryTransformer.TransformGeometry(_Transformer, _Geometry, false);

      if (_Geometry != null)
      {
        cGeometries.Add(_Geometry);
      }
      else
      {
        cSB.AppendLine(string.Format("{0} {1}", cLatitude, cLongitude));
      }
    }
  }
}
