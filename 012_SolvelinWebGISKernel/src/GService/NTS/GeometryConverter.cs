/*
 * Converts geometries both ways between the ArcGIS client geometry model and NetTopologySuite.
 * Each direction has a dispatcher that tests the runtime type with as-casts and forwards to a
 * typed overload. The typed overloads share two coordinate helpers, Coordinate[] to
 * PointCollection and back, which copy only X and Y and keep point order. Multi-part NTS lines and
 * polygons are flattened into one Polyline or Polygon whose paths or rings are concatenated, while
 * the reverse direction always produces multi-geometries. Polygon rings going to NTS are combined
 * by symmetric difference, so nesting, not ring order, decides which ring becomes a hole.
 */
using ILineString = NetTopologySuite.Geometries.LineString;
using Coordinate = NetTopologySuite.Geometries.Coordinate;
using System.Collections.ObjectModel;
using NetTopologySuite;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;

namespace Solvelin.WebGIS.Kernel.GService.NTS
{
    /// <summary>
    /// ESRI.ArcGIS.Client.Geometry.Geometry <-> NetTopologySuite.Geometries.Geometry 轉換器
    /// </summary>
    public static class GeometryConverter
    {
        /// <summary>
        /// Shared factory with default settings, used for the multi-geometries, line strings, rings
        /// and envelope polygon built below; points and per-ring polygons are constructed directly
        /// instead.
        /// </summary>
        private static NetTopologySuite.Geometries.GeometryFactory _NTSGeometryFactory = new NetTopologySuite.Geometries.GeometryFactory();

        /// <summary>
        /// Dispatches on runtime type. The as-cast in each branch gives the argument a static type,
        /// so overload resolution picks the typed method rather than recursing into this one. A
        /// LinearRing, being a LineString in NTS, takes the LineString branch and becomes a
        /// Polyline. Null or any unlisted type, such as a GeometryCollection, returns null.
        /// </summary>
        public static ESRI.ArcGIS.Client.Geometry.Geometry ToAGSGeometry(this NetTopologySuite.Geometries.Geometry Geometry)
        {
            if (Geometry as NetTopologySuite.Geometries.Point != null)
            {
                return ToAGSGeometry(Geometry as NetTopologySuite.Geometries.Point);
            }
            else if (Geometry as NetTopologySuite.Geometries.MultiPoint != null)
            {
                return ToAGSGeometry(Geometry as NetTopologySuite.Geometries.MultiPoint);
            }
            else if (Geometry as NetTopologySuite.Geometries.LineString != null)
            {
                return ToAGSGeometry(Geometry as NetTopologySuite.Geometries.LineString);
            }
            else if (Geometry as NetTopologySuite.Geometries.MultiLineString != null)
            {
                return ToAGSGeometry(Geometry as NetTopologySuite.Geometries.MultiLineString);
            }
            else if (Geometry as NetTopologySuite.Geometries.Polygon != null)
            {
                return ToAGSGeometry(Geometry as NetTopologySuite.Geometries.Polygon);
            }
            else if (Geometry as NetTopologySuite.Geometries.MultiPolygon != null)
            {
                return ToAGSGeometry(Geometry as NetTopologySuite.Geometries.MultiPolygon);
            }
            return null;
        }

        public static ESRI.ArcGIS.Client.Geometry.MapPoint ToAGSGeometry(this NetTopologySuite.Geometries.Coordinate Geometry)
        {
            return new ESRI.ArcGIS.Client.Geometry.MapPoint() { X = Geometry.X, Y = Geometry.Y };
        }

        public static ESRI.ArcGIS.Client.Geometry.MapPoint ToAGSGeometry(this NetTopologySuite.Geometries.Point Geometry)
        {
            return new ESRI.ArcGIS.Client.Geometry.MapPoint() { X = Geometry.X, Y = Geometry.Y };
        }

        public static ESRI.ArcGIS.Client.Geometry.MultiPoint ToAGSGeometry(this NetTopologySuite.Geometries.MultiPoint Geometry)
        {
            return new ESRI.ArcGIS.Client.Geometry.MultiPoint(Geometry.Coordinates.ToAGSGeometry());
        }

        public static ESRI.ArcGIS.Client.Geometry.Polyline ToAGSGeometry(this NetTopologySuite.Geometries.LineString Geometry)
        {
            // A single LineString becomes a Polyline with exactly one path holding its coordinates
            // in order.
            ObservableCollection<ESRI.ArcGIS.Client.Geometry.PointCollection> Rings = new ObservableCollection<ESRI.ArcGIS.Client.Geometry.PointCollection>();
            Rings.Add(Geometry.Coordinates.ToAGSGeometry());

            return new ESRI.ArcGIS.Client.Geometry.Polyline() { Paths = Rings };
        }

        public static ESRI.ArcGIS.Client.Geometry.Polyline ToAGSGeometry(this NetTopologySuite.Geometries.MultiLineString Geometry)
        {
            ObservableCollection<ESRI.ArcGIS.Client.Geometry.PointCollection> Rings = new ObservableCollection<ESRI.ArcGIS.Client.Geometry.PointCollection>();
            // Each component line becomes one path in component order; a MultiLineString with no
            // components gives a Polyline with no paths.
            foreach (NetTopologySuite.Geometries.LineString g in Geometry.Geometries)
            {
                Rings.Add(g.Coordinates.ToAGSGeometry());
            }

            return new ESRI.ArcGIS.Client.Geometry.Polyline() { Paths = Rings };
        }

        public static ESRI.ArcGIS.Client.Geometry.Polygon ToAGSGeometry(this NetTopologySuite.Geometries.Polygon Geometry)
        {
            ObservableCollection<ESRI.ArcGIS.Client.Geometry.PointCollection> Rings = new ObservableCollection<ESRI.ArcGIS.Client.Geometry.PointCollection>();
            // The shell is added first, so Rings[0] is the exterior ring; interior rings follow
            // wrapped in PolygonHole, which must derive from PointCollection to fit this
            // collection.
            Rings.Add(Geometry.ExteriorRing.Coordinates.ToAGSGeometry());

            foreach (ILineString hg in Geometry.InteriorRings)
            {
                Rings.Add(new GService.GeometrySupport.PolygonHole(hg.Coordinates.ToAGSGeometry()));
            }

            return new ESRI.ArcGIS.Client.Geometry.Polygon() { Rings = Rings };
        }

        public static ESRI.ArcGIS.Client.Geometry.Polygon ToAGSGeometry(this NetTopologySuite.Geometries.MultiPolygon Geometry)
        {
            ObservableCollection<ESRI.ArcGIS.Client.Geometry.PointCollection> Rings = new ObservableCollection<ESRI.ArcGIS.Client.Geometry.PointCollection>();
            ESRI.ArcGIS.Client.Geometry.Polygon poly = null;
            // Each part is converted with the Polygon overload and its rings appended, so a part
            // structure is no longer kept beyond the PolygonHole wrapping. Example: part one with
            // one hole and part two without give rings [shell1, hole1, shell2].
            foreach (NetTopologySuite.Geometries.Polygon p in Geometry.Geometries)
            {
                poly = p.ToAGSGeometry() as ESRI.ArcGIS.Client.Geometry.Polygon;
                foreach (ESRI.ArcGIS.Client.Geometry.PointCollection pC in poly.Rings)
                {
                    Rings.Add(pC);
                }
            }

            return new ESRI.ArcGIS.Client.Geometry.Polygon() { Rings = Rings };
        }

        public static ESRI.ArcGIS.Client.Geometry.Envelope ToAGSGeometry(this NetTopologySuite.Geometries.Envelope Geometry)
        {
            // Corners are passed as min X, min Y, max X, max Y.
            return new ESRI.ArcGIS.Client.Geometry.Envelope(Geometry.MinX, Geometry.MinY, Geometry.MaxX, Geometry.MaxY);
        }

        //----------------------------------------------------------------------

        public static ESRI.ArcGIS.Client.Geometry.PointCollection ToAGSGeometry(this NetTopologySuite.Geometries.Coordinate[] Coordinates)
        {
            // One new MapPoint per coordinate in order, using only X and Y; an empty array gives
            // an empty collection.
            ESRI.ArcGIS.Client.Geometry.PointCollection PC = new ESRI.ArcGIS.Client.Geometry.PointCollection();
            foreach (NetTopologySuite.Geometries.Coordinate c in Coordinates)
            {
                PC.Add(new ESRI.ArcGIS.Client.Geometry.MapPoint(c.X, c.Y));
            }

            return PC;
        }

        //----------------------------------------------------------------------

        public static NetTopologySuite.Geometries.Geometry ToNTSGeometry(ESRI.ArcGIS.Client.Geometry.Geometry Geometry)
        {
            // Not an extension method, unlike the typed overloads, so it is called as
            // GeometryConverter.ToNTSGeometry(g). Branches are tested in order and the as-cast
            // selects the typed overload; null or an unlisted type returns null.
            if (Geometry as ESRI.ArcGIS.Client.Geometry.MapPoint != null)
            {
                return ToNTSGeometry(Geometry as ESRI.ArcGIS.Client.Geometry.MapPoint);
            }
            else if (Geometry as ESRI.ArcGIS.Client.Geometry.MultiPoint != null)
            {
                return ToNTSGeometry(Geometry as ESRI.ArcGIS.Client.Geometry.MultiPoint);
            }
            else if (Geometry as ESRI.ArcGIS.Client.Geometry.Polyline != null)
            {
                return ToNTSGeometry(Geometry as ESRI.ArcGIS.Client.Geometry.Polyline);
            }
            else if (Geometry as ESRI.ArcGIS.Client.Geometry.Polygon != null)
            {
                return ToNTSGeometry(Geometry as ESRI.ArcGIS.Client.Geometry.Polygon);
            }
            else if (Geometry as ESRI.ArcGIS.Client.Geometry.Envelope != null)
            {
                return ToNTSGeometry(Geometry as ESRI.ArcGIS.Client.Geometry.Envelope);
            }

            return null;
        }

        public static NetTopologySuite.Geometries.Point ToNTSGeometry(this ESRI.ArcGIS.Client.Geometry.MapPoint Geometry)
        {
            return new NetTopologySuite.Geometries.Point(Geometry.X, Geometry.Y);
        }

        public static NetTopologySuite.Geometries.MultiPoint ToNTSGeometry(this ESRI.ArcGIS.Client.Geometry.MultiPoint Geometry)
        {
            return _NTSGeometryFactory.CreateMultiPointFromCoords(Geometry.Points.ToNTSGeometry()) as NetTopologySuite.Geometries.MultiPoint;
        }

        public static NetTopologySuite.Geometries.MultiLineString ToNTSGeometry(this ESRI.ArcGIS.Client.Geometry.Polyline Geometry)
        {
            // One LineString per path in the same order; a single path still yields a
            // MultiLineString with one member, and zero paths yield an empty one.
            NetTopologySuite.Geometries.LineString[] LS = new NetTopologySuite.Geometries.LineString[Geometry.Paths.Count];
            for (int i = 0; i < Geometry.Paths.Count; i++)
                LS[i] = _NTSGeometryFactory.CreateLineString(Geometry.Paths[i].ToNTSGeometry());

            return _NTSGeometryFactory.CreateMultiLineString(LS) as NetTopologySuite.Geometries.MultiLineString;
        }

        public static NetTopologySuite.Geometries.MultiPolygon ToNTSGeometry(this ESRI.ArcGIS.Client.Geometry.Polygon Geometry)
        {
            // Starts from an empty MultiPolygon and XORs each ring, as a polygon without holes,
            // into the running result, so rings inside others become holes and disjoint rings
            // separate parts, whatever their order. Example: a 0..10 square then a 2..4 square:
            // the first step gives the 10 by 10 square, the second cuts the small one out, leaving
            // one polygon with a hole. With no rings the empty MultiPolygon is returned unchanged.
            NetTopologySuite.Geometries.Geometry ReturnValue = NetTopologySuite.Geometries.MultiPolygon.Empty;
            NetTopologySuite.Geometries.Polygon NP;

            for (int i = 0; i < Geometry.Rings.Count; i++)
            {
                // LinearRing requires the ring's first and last points to match, so an open ring
                // throws here.
                NP = new NetTopologySuite.Geometries.Polygon(new NetTopologySuite.Geometries.LinearRing(Geometry.Rings[i].ToNTSGeometry()));
                ReturnValue = ReturnValue.SymmetricDifference(NP);
            }

            // SymmetricDifference returns a plain Polygon for a one-part result, so it is wrapped
            // to keep the MultiPolygon return type; a multi-part result is already a MultiPolygon.
            if (ReturnValue as NetTopologySuite.Geometries.Polygon != null)
            {
                return _NTSGeometryFactory.CreateMultiPolygon(new NetTopologySuite.Geometries.Polygon [] { ReturnValue as NetTopologySuite.Geometries.Polygon }) as NetTopologySuite.Geometries.MultiPolygon;
            }
            else
            {
                return ReturnValue as NetTopologySuite.Geometries.MultiPolygon;
            }
        }

        public static NetTopologySuite.Geometries.Polygon ToNTSGeometry(this ESRI.ArcGIS.Client.Geometry.Envelope Geometry)
        {
            // The envelope is first turned into a client Polygon, and that polygon's first ring
            // becomes the shell of an NTS polygon with no holes.
            ESRI.ArcGIS.Client.Geometry.Polygon P=Geometry.ToPolygon();
            NetTopologySuite.Geometries.LinearRing LinearRingExt = _NTSGeometryFactory.CreateLinearRing(P.Rings[0].ToNTSGeometry());
            return _NTSGeometryFactory.CreatePolygon(LinearRingExt, null) as NetTopologySuite.Geometries.Polygon;
        }

        public static NetTopologySuite.Geometries.Coordinate[] ToNTSGeometry(this ESRI.ArcGIS.Client.Geometry.PointCollection Points)
        {
            NetTopologySuite.Geometries.Coordinate[] C = new Coordinate[Points.Count];
            for (int i = 0; i < Points.Count; i++)
                C[i] = new Coordinate(Points[i].X, Points[i].Y);
            return C;
        }
    }
}
