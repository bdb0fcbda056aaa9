/*
 * Adds extension methods on ArcGIS client geometries. Spatial questions (intersection, centroid,
 * interior point, length, area) are answered by converting to NetTopologySuite geometries through
 * GeometryConverter and reading the NTS result. Rounding and the envelope, polygon and polyline
 * reshaping work directly on ArcGIS point collections. Round is the only method that changes its
 * input: it edits the points in place and returns the same instance. The methods in the closing
 * region add no logic of their own; they forward to GeometryHelper and STGeometryParser so those
 * calls can be made on a geometry or string directly.
 */
using ESRI.ArcGIS.Client.Geometry;
using IPoint = NetTopologySuite.Geometries.Point;
using System;
using Solvelin.WebGIS.Kernel.GService.NTS;

namespace Solvelin.WebGIS.Kernel.GService.GeometrySupport
{
    public static class GeometryExtension
    {
        /// <summary>
        /// A null on either side yields false rather than an exception. Otherwise both sides are
        /// converted and NTS decides, so geometries that only touch at their boundaries count as
        /// intersecting.
        /// </summary>
        public static bool Intersects(this ESRI.ArcGIS.Client.Geometry.Geometry G, ESRI.ArcGIS.Client.Geometry.Geometry Geometry)
        {
            if (G == null || Geometry == null)
            {
                return false;
            }
            NetTopologySuite.Geometries.Geometry Geom = GeometryConverter.ToNTSGeometry(Geometry);
            return GeometryConverter.ToNTSGeometry(G).Intersects(Geom);
        }

        /// <summary>
        /// Returns the NTS centroid. For a concave polygon or a shape with a hole, this point can
        /// fall outside the geometry; use ReturnInteriorPoint when the point must lie on the shape.
        /// </summary>
        public static MapPoint ReturnCenter(this ESRI.ArcGIS.Client.Geometry.Geometry G)
        {
            NetTopologySuite.Geometries.Geometry Geom = GeometryConverter.ToNTSGeometry(G);
            IPoint point = Geom.Centroid;
            return new MapPoint(point.X, point.Y);
        }

        /// <summary>
        /// NTS picks a point that is guaranteed to lie on the geometry, unlike the centroid, which
        /// makes it suitable for placing labels.
        /// </summary>
        public static MapPoint ReturnInteriorPoint(this ESRI.ArcGIS.Client.Geometry.Geometry G)
        {
            NetTopologySuite.Geometries.Geometry Geom = GeometryConverter.ToNTSGeometry(G);
            IPoint point = Geom.InteriorPoint;
            return new MapPoint(point.X, point.Y);
        }

        /// <summary>
        /// Rounds every coordinate to cPrecision decimals by mutating the existing points, then
        /// returns G itself. Envelope and any type not listed fall through untouched. Math.Round
        /// uses round-half-to-even here, so 0.125 with cPrecision 2 becomes 0.12, not 0.13.
        /// </summary>
        public static ESRI.ArcGIS.Client.Geometry.Geometry Round(this ESRI.ArcGIS.Client.Geometry.Geometry G, int cPrecision)
        {
            if (G is ESRI.ArcGIS.Client.Geometry.MapPoint)
            {
                RoundPoint((MapPoint)G, cPrecision);
            }
            else if (G is ESRI.ArcGIS.Client.Geometry.MultiPoint)
            {
                RoundPoints(((ESRI.ArcGIS.Client.Geometry.MultiPoint)G).Points, cPrecision);
            }
            else if (G is ESRI.ArcGIS.Client.Geometry.Polyline)
            {
                // Each path and ring is rounded separately. Rounding can make neighbouring
                // vertices equal, and nothing here removes such duplicates.
                foreach (PointCollection pSegment in ((ESRI.ArcGIS.Client.Geometry.Polyline)G).Paths)
                {
                    RoundPoints(pSegment, cPrecision);
                }
            }
            else if (G is ESRI.ArcGIS.Client.Geometry.Polygon)
            {
                foreach (PointCollection pRing in ((ESRI.ArcGIS.Client.Geometry.Polygon)G).Rings)
                {
                    RoundPoints(pRing, cPrecision);
                }
            }

            return G;
        }

        private static void RoundPoints(PointCollection cPoints, int cPrecision)
        {
            foreach (MapPoint pPoint in cPoints)
            {
                RoundPoint(pPoint, cPrecision);
            }
        }

        private static void RoundPoint(MapPoint cPoint, int cPrecision)
        {
            cPoint.X = Math.Round(cPoint.X, cPrecision);
            cPoint.Y = Math.Round(cPoint.Y, cPrecision);
        }

        /// <summary>
        /// Planar NTS length in the geometry's coordinate units, not a geodesic distance.
        /// </summary>
        public static double ReturnLength(this ESRI.ArcGIS.Client.Geometry.Polyline G)
        {
            NetTopologySuite.Geometries.Geometry Geom = GeometryConverter.ToNTSGeometry(G);
            return Geom.Length;
        }

        /// <summary>
        /// For a polygon, NTS Length is the perimeter: the summed length of the outer ring and all
        /// holes.
        /// </summary>
        public static double ReturnLength(this ESRI.ArcGIS.Client.Geometry.Polygon G)
        {
            NetTopologySuite.Geometries.Geometry Geom = GeometryConverter.ToNTSGeometry(G);
            return Geom.Length;
        }

        /// <summary>
        /// Planar area in squared coordinate units, with holes subtracted by NTS.
        /// </summary>
        public static double ReturnArea(this ESRI.ArcGIS.Client.Geometry.Polygon G)
        {
            NetTopologySuite.Geometries.Geometry Geom = GeometryConverter.ToNTSGeometry(G);
            return Geom.Area;
        }

        /// <summary>
        /// Turns a possibly degenerate envelope into the simplest geometry that covers it. Zero
        /// width and height give a point at the lower-left corner. Zero height gives a two-point
        /// polyline along YMin, and zero width gives one along XMin. Anything else becomes a
        /// rectangle polygon. For example, an envelope from (2,5) to (8,5) becomes a polyline from
        /// (2,5) to (8,5).
        /// </summary>
        public static ESRI.ArcGIS.Client.Geometry.Geometry ToValidGeometry(this ESRI.ArcGIS.Client.Geometry.Envelope G)
        {
            if (G.Width == 0d && G.Height == 0d)
            {
                return new MapPoint(G.XMin, G.YMin);
            }
            else if (G.Width > 0d && G.Height == 0d)
            {
                MapPoint point1 = new MapPoint(G.XMin, G.YMin);
                MapPoint point2 = new MapPoint(G.XMax, G.YMin);
                PointCollection points = new PointCollection() { point1, point2 };
                Polyline polyline = new Polyline() { Paths = { points } };
                return polyline;
            }
            else if (G.Width == 0d && G.Height > 0d)
            {
                MapPoint point1 = new MapPoint(G.XMin, G.YMin);
                MapPoint point2 = new MapPoint(G.XMin, G.YMax);
                PointCollection points = new PointCollection() { point1, point2 };
                Polyline polyline = new Polyline() { Paths = { points } };
                return polyline;
            }
            else
            {
                return G.ToPolygon();
            }
        }

        /// <summary>
        /// Builds one closed ring from the lower-left corner, up the left side, across the top and
        /// down the right side, back to the start. The ring therefore has five points, with the
        /// first point repeated last.
        /// </summary>
        public static Polygon ToPolygon(this ESRI.ArcGIS.Client.Geometry.Envelope G)
        {
            PointCollection points = new PointCollection();
            points.Add(new MapPoint(G.XMin, G.YMin));
            points.Add(new MapPoint(G.XMin, G.YMax));
            points.Add(new MapPoint(G.XMax, G.YMax));
            points.Add(new MapPoint(G.XMax, G.YMin));
            points.Add(new MapPoint(G.XMin, G.YMin));

            Polygon polygon = new ESRI.ArcGIS.Client.Geometry.Polygon() { Rings = { points } };
            return polygon;
        }

        /// <summary>
        /// Applies the same total increment to both axes.
        /// </summary>
        public static ESRI.ArcGIS.Client.Geometry.Envelope ExpandByIncrement(this ESRI.ArcGIS.Client.Geometry.Envelope G, double Increment)
        {
            return G.ExpandByIncrement(Increment, Increment);
        }

        /// <summary>
        /// The increment is the total growth per axis, split evenly between the two sides:
        /// IncrementX 10 on XMin 0 and XMax 100 yields -5 to 105. Bounds are read from G.Extent and
        /// written to a new envelope, so G is left unchanged. A negative increment shrinks the
        /// envelope.
        /// </summary>
        public static ESRI.ArcGIS.Client.Geometry.Envelope ExpandByIncrement(this ESRI.ArcGIS.Client.Geometry.Envelope G, double IncrementX, double IncrementY)
        {
            double dxIncr = IncrementX / 2;
            double dyIncr = IncrementY / 2;
            ESRI.ArcGIS.Client.Geometry.Envelope NewEnv = new ESRI.ArcGIS.Client.Geometry.Envelope();
            NewEnv.XMin = G.Extent.XMin - dxIncr;
            NewEnv.XMax = G.Extent.XMax + dxIncr;
            NewEnv.YMin = G.Extent.YMin - dyIncr;
            NewEnv.YMax = G.Extent.YMax + dyIncr;
            return NewEnv;
        }

        public static ESRI.ArcGIS.Client.Geometry.Polyline ToPolyline(this Polygon G)
        {
            ESRI.ArcGIS.Client.Geometry.Polyline NewPolyLine = new ESRI.ArcGIS.Client.Geometry.Polyline();
            // The clone's rings are reused directly as paths, so each path keeps the closing point
            // that repeats its start.
            NewPolyLine.Paths = ((Polygon)ESRI.ArcGIS.Client.Geometry.Geometry.Clone(G)).Rings;
            return NewPolyLine;
        }

        /// <summary>
        /// Each ring's last point is skipped on the assumption that it repeats the first, so a
        /// five-point ring from ToPolygon contributes four points. Points are taken from a clone of
        /// G rather than from G itself.
        /// </summary>
        public static ESRI.ArcGIS.Client.Geometry.MultiPoint ToMultiPoint(this Polygon G)
        {
            ESRI.ArcGIS.Client.Geometry.MultiPoint NewMPoint = new ESRI.ArcGIS.Client.Geometry.MultiPoint();
            Polygon qG = (Polygon)ESRI.ArcGIS.Client.Geometry.Geometry.Clone(G);
            foreach (var item in qG.Rings)
            {
                for (int i = 0; i < item.Count - 1; i++)
                {
                    NewMPoint.Points.Add(item[i]);
                }
            }
            return NewMPoint;
        }

        /// <summary>
        /// Unlike the polygon overload, every point of every path is kept, including a closing
        /// point that repeats the start.
        /// </summary>
        public static ESRI.ArcGIS.Client.Geometry.MultiPoint ToMultiPoint(this Polyline G)
        {
            ESRI.ArcGIS.Client.Geometry.MultiPoint NewMPoint = new ESRI.ArcGIS.Client.Geometry.MultiPoint();
            Polyline qG = (Polyline)ESRI.ArcGIS.Client.Geometry.Geometry.Clone(G);
            foreach (var item in qG.Paths)
            {
                foreach (var Point in item)
                {
                    NewMPoint.Points.Add(Point);
                }
            }
            return NewMPoint;
        }

        public static ESRI.ArcGIS.Client.Geometry.PointCollection ToPointCollection(this PolygonHole H)
        {
            return new ESRI.ArcGIS.Client.Geometry.PointCollection(H);
        }

            #region Hand-ons to GeometryHelper and STGeometryParser, callable on the geometry

        /// <summary>
        /// These forwarders only let helper and parser calls read as methods on the value. Their
        /// behaviour, including null handling, is whatever GeometryHelper or STGeometryParser does.
        /// </summary>
        public static ESRI.ArcGIS.Client.Geometry.PointCollection ToPointCollection(this ESRI.ArcGIS.Client.Geometry.Geometry Geom)
        {
            return GeometryHelper.ToPointCollection(Geom);
        }

        public static ESRI.ArcGIS.Client.Geometry.Geometry ReverseXY(this ESRI.ArcGIS.Client.Geometry.Geometry Geom, int ConversionFactor)
        {
            return GeometryHelper.ReverseXY(Geom, ConversionFactor);
        }

        public static string CreateSTGeometry(this ESRI.ArcGIS.Client.Geometry.Geometry Geom)
        {
            return STGeometry.STGeometryParser.CreateSTGeometry(Geom);
        }

        /// <summary>
        /// Because this extends string, it appears on any string, not only on ST geometry text.
        /// Parsing is left wholly to STGeometryParser.
        /// </summary>
        public static ESRI.ArcGIS.Client.Geometry.Geometry CreateGeometry(this string STGeometry)
        {
            return Kernel.GService.STGeometry.STGeometryParser.CreateGeometry(STGeometry);
        }

        public static System.Collections.Generic.Dictionary<GeometryType, System.Collections.Generic.IList<ESRI.ArcGIS.Client.Graphic>> CatgorizeGraphics(this System.Collections.Generic.IList<ESRI.ArcGIS.Client.Graphic> Input)
        {
            return GeometryHelper.CatgorizeGraphics(Input);
        }

        public static System.Collections.Generic.Dictionary<GeometryType, System.Collections.Generic.IList<ESRI.ArcGIS.Client.Geometry.Geometry>> CatgorizeGeometries(this System.Collections.Generic.IList<ESRI.ArcGIS.Client.Geometry.Geometry> Input)
        {
            return GeometryHelper.CatgorizeGeometries(Input);
        }

        #endregion
    }
}
