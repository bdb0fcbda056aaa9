/*
 * Static helpers for ArcGIS client geometries that branch on the concrete type (MapPoint,
 * MultiPoint, Polyline, Polygon) and treat any other type as a no-op, an empty result or the input
 * returned as is. They compare points with a small tolerance, flatten or axis-swap coordinates,
 * write geometries to the debug output, sift and group graphics by geometry type, and delete
 * invalid paths or rings with GeometryValidator. ReverseXY and SerializeGeometry walk paths and
 * rings through per-collection helpers. The methods share no state and need no call order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Resources;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client;

namespace Solvelin.WebGIS.Kernel.GService.GeometrySupport
{

    public class GeometryHelper
    {
        /// <summary>
        /// Scales each coordinate by 10^9 and rounds up, then treats the points as equal when the
        /// scaled X values and the scaled Y values each differ by less than 2, about 2e-9 map
        /// units. Example: X values 1.0000000001 and 1.0000000015 scale to 1000000000.1 and
        /// 1000000001.5 and round up to 1000000001 and 1000000002, a difference of 1, so they match
        /// if the Y values also do.
        /// </summary>
        public static bool PointsEquals(MapPoint Point1, MapPoint Point2)
        {
            double factor = Math.Pow(10.0, 9.0);

            // x1 and x2 hold the first point's X and Y, and y1 and y2 hold the second point's, so
            // dx compares X with X and dy compares Y with Y.
            double x1 = Math.Ceiling(Point1.X * factor);
            double x2 = Math.Ceiling(Point1.Y * factor);

            double y1 = Math.Ceiling(Point2.X * factor);
            double y2 = Math.Ceiling(Point2.Y * factor);

            double dx = Math.Abs(x1 - y1);
            double dy = Math.Abs(x2 - y2);

            if (dx < 2 && dy < 2)
                return true;

            return false;
        }

        /// <summary>
        /// Flattens a supported geometry into one point list. A point becomes a one-item
        /// collection, a multipoint yields its Points collection, and polyline paths are joined in
        /// order. Null or any other type gives an empty collection.
        /// </summary>
        public static PointCollection ToPointCollection(Geometry Geom)
        {
            if (Geom is MapPoint)
            {
                MapPoint P = Geom as MapPoint;

                PointCollection PC = new PointCollection();
                PC.Add(P);

                return PC;
            }
            if (Geom is MultiPoint)
            {
                MultiPoint MP = Geom as MultiPoint;
                
                return MP.Points;
            }
            if (Geom is Polyline)
            {
                Polyline L = Geom as Polyline;
                return new PointCollection(L.Paths.SelectMany(x => x));
            }
            if (Geom is Polygon)
            {
                Polygon P = Geom as Polygon;
                // Each ring's last vertex is dropped as the closing repeat of its first, so a
                // closed square ring of 5 points gives 4. An empty ring gives nothing, because
                // Take(-1) yields no items.
                return new PointCollection(P.Rings.SelectMany(x => x.Take(x.Count - 1)));
            }
            return new PointCollection();
        }

        /// <summary>
        /// Builds a new geometry of the same kind with each vertex's X and Y swapped and both
        /// multiplied by ConversionFactor, so (10, 20) with factor 2 becomes (40, 20). Paths and
        /// rings keep their order and count, and only coordinates are set on the result. Null or an
        /// unhandled type is returned as the same reference.
        /// </summary>
        public static Geometry ReverseXY(Geometry Geom, int ConversionFactor)
        {
            Geometry G = null;

            if (Geom is MapPoint)
            {
                G = ReversePointXY(Geom as MapPoint, ConversionFactor);
            }
            else if (Geom is MultiPoint)
            {
                G = new MultiPoint(ReversePointsXY((Geom as MultiPoint).Points, ConversionFactor));
            }
            else if (Geom is Polyline)
            {
                Polyline P = new Polyline();

                foreach (var Path in (Geom as Polyline).Paths)
                {
                    P.Paths.Add(ReversePointsXY(Path, ConversionFactor));
                }

                G = P;
            }
            else if (Geom is Polygon)
            {
                Polygon P = new Polygon();

                foreach (var Ring in (Geom as Polygon).Rings)
                {
                    P.Rings.Add(ReversePointsXY(Ring, ConversionFactor));
                }

                G = P;
            }

            if (G != null)
                return G;

            return Geom;
        }

        /// <summary>
        /// Applies ReversePointXY to each vertex and collects the results in a fresh collection,
        /// leaving the input points untouched.
        /// </summary>
        private static PointCollection ReversePointsXY(PointCollection Points, int ConversionFactor)
        {
            PointCollection PC = new PointCollection();

            foreach (var P in Points)
            {
                PC.Add(ReversePointXY(P, ConversionFactor));
            }

            return PC;
        }

        private static MapPoint ReversePointXY(MapPoint Point, int ConversionFactor)
        {
            return new MapPoint((Point.Y * ConversionFactor), (Point.X * ConversionFactor));
        }

        /// <summary>
        /// Writes the message line, then a type label, then each point collection on its own line
        /// with vertices as [X Y]. Polylines and polygons get one line per path or ring, a MapPoint
        /// stays on the label line, and unsupported types print only the message. Debug.WriteLine
        /// runs only in builds that define DEBUG.
        /// </summary>
        public static void SerializeGeometry(Geometry Geom, string Message)
        {
            StringBuilder SB = new StringBuilder(string.Format("{0}\n", Message));

            if (Geom is MapPoint)
            {
                MapPoint P = Geom as MapPoint;
                SB.AppendFormat("MapPoint [{0} {1}]", P.X, P.Y);
            }
            else if (Geom is MultiPoint)
            {
                MultiPoint MP = Geom as MultiPoint;

                SB.Append("MultiPoint");
                SerializePointCollection(MP.Points, SB);
            }
            else if (Geom is Polyline)
            {
                Polyline P = Geom as Polyline;

                SB.Append("Polyline");

                foreach (var Path in P.Paths)
                {
                    SerializePointCollection(Path, SB);
                }
            }
            else if (Geom is Polygon)
            {
                Polygon P = Geom as Polygon;

                SB.Append("Polygon");

                foreach (var Ring in P.Rings)
                {
                    SerializePointCollection(Ring, SB);
                }
            }

            System.Diagnostics.Debug.WriteLine(SB.ToString());
        }

        /// <summary>
        /// Starts a new line, then appends each vertex as "[X Y] " with a trailing space. A null
        /// builder produces no output, but PCollection is still enumerated and must not be null.
        /// </summary>
        public static void SerializePointCollection(PointCollection PCollection, StringBuilder SB)
        {
            if (SB != null)
                SB.AppendLine("");

            foreach (var P in PCollection)
            {
                string Serialized = string.Format("[{0} {1}] ", P.X, P.Y);
                
                if (SB != null)
                    SB.Append(Serialized);
            }
        }

        /// <summary>
        /// Returns the graphics' own Polyline geometry objects in input order. Graphics with other
        /// or null geometry are skipped.
        /// </summary>
        public static List<Polyline> GetPolylinesFromGraphics(IList<Graphic> Graphics)
        {
            List<Polyline> Lines = new List<Polyline>();

            foreach (var G in Graphics)
            {
                if (G.Geometry is Polyline)
                {
                    Lines.Add(G.Geometry as Polyline);
                }
            }

            return Lines;
        }

        /// <summary>
        /// Turns each polygon graphic into a new Graphic whose polyline has one path per ring,
        /// tracing the polygon outline. Only Geometry is set, so the source graphic's attributes
        /// and symbol are not carried over. Non-polygon graphics are dropped.
        /// </summary>
        public static List<Graphic> PolylinesFromPolygons(IList<Graphic> Input)
        {
            List<Graphic> Output = new List<Graphic>();

            foreach (var G in Input)
            {
                if (G.Geometry is Polygon)
                {
                    Polyline P = new Polyline();
                    Polygon AP = G.Geometry as Polygon;

                    foreach (var R in AP.Rings)
                    {
                        P.Paths.Add(R);
                    }

                    Output.Add(new Graphic { Geometry = P });
                }
            }

            return Output;
        }


        /// <summary>
        /// Returns the same Graphic instances whose geometry is a Polyline, in input order.
        /// </summary>
        public static List<Graphic> GetPolylineGraphics(List<Graphic> Input)
        {
            List<Graphic> Output = new List<Graphic>();

            foreach (var I in Input)
            {
                if (I.Geometry is Polyline)
                {
                    Output.Add(I);
                }
            }

            return Output;
        }

        /// <summary>
        /// Filters out Exceptions from input list
        /// </summary>
        public static List<Graphic> FilterGraphics(List<Graphic> Input, List<Graphic> Exceptions)
        {
            // Membership uses List.Contains, that is Equals on Graphic, as a linear scan per input
            // item, so the cost grows with Input times Exceptions. Kept items keep their order and
            // any duplicates.
            List<Graphic> Output = new List<Graphic>();

            foreach (var I in Input)
            {
                if (!Exceptions.Contains(I))
                {
                    Output.Add(I);
                }
            }

            return Output;
        }

        /// <summary>
        /// Adds a key only when at least one graphic has that geometry type, so callers must use
        /// ContainsKey or TryGetValue rather than the indexer. Graphics with null geometry or a
        /// type outside these four are left out of every group. Each Where query is enumerated
        /// twice, once by Count and once by ToList.
        /// </summary>
        public static Dictionary<GeometryType, IList<Graphic>> CatgorizeGraphics(IList<Graphic> Input)
        {
            Dictionary<GeometryType, IList<Graphic>> Output = new Dictionary<GeometryType, IList<Graphic>>();

            IEnumerable<Graphic> SubSet = Input.Where(g => g.Geometry is MapPoint);
            if (SubSet.Count() > 0)
            {
                Output.Add(GeometryType.Point, SubSet.ToList());
            }

            SubSet = Input.Where(g => g.Geometry is MultiPoint);
            if (SubSet.Count() > 0)
            {
                Output.Add(GeometryType.MultiPoint, SubSet.ToList());
            }

            SubSet = Input.Where(g => g.Geometry is Polyline);
            if (SubSet.Count() > 0)
            {
                Output.Add(GeometryType.Polyline, SubSet.ToList());
            }

            SubSet = Input.Where(g => g.Geometry is Polygon);
            if (SubSet.Count() > 0)
            {
                Output.Add(GeometryType.Polygon, SubSet.ToList());
            }

            return Output;
        }

        /// <summary>
        /// Groups bare geometries the same way as CatgorizeGraphics. Null entries fail every type
        /// test and are left out.
        /// </summary>
        public static Dictionary<GeometryType, IList<Geometry>> CatgorizeGeometries(IList<Geometry> Input)
        {
            Dictionary<GeometryType, IList<Geometry>> Output = new Dictionary<GeometryType, IList<Geometry>>();

            IEnumerable<Geometry> SubSet = Input.Where(g => g is MapPoint);
            if (SubSet.Count() > 0)
            {
                Output.Add(GeometryType.Point, SubSet.ToList());
            }

            SubSet = Input.Where(g => g is MultiPoint);
            if (SubSet.Count() > 0)
            {
                Output.Add(GeometryType.MultiPoint, SubSet.ToList());
            }

            SubSet = Input.Where(g => g is Polyline);
            if (SubSet.Count() > 0)
            {
                Output.Add(GeometryType.Polyline, SubSet.ToList());
            }

            SubSet = Input.Where(g => g is Polygon);
            if (SubSet.Count() > 0)
            {
                Output.Add(GeometryType.Polygon, SubSet.ToList());
            }

            return Output;
        }

        /// <summary>
        /// Deletes invalid parts in place, then returns whether the whole geometry passes
        /// GeometryValidator.CheckGeometry. Polyline paths and polygon rings that fail the check
        /// are deleted. Multipoints and points lose nothing before the final check.
        /// </summary>
        public static bool CleanGeometry(Geometry Geom)
        {
            if (Geom is MultiPoint)
            {
                MultiPoint MP = Geom as MultiPoint;
                GeometryValidator.CheckGeometry(MP.Points, GeometryType.MultiPoint);
            }
            else if (Geom is Polyline)
            {
                Polyline Pl = Geom as Polyline;

                // Failing paths are collected first and removed after the loop, because changing
                // Paths while enumerating it would make the enumerator throw.
                List<PointCollection> ToRemove = new List<PointCollection>();

                foreach (var Path in Pl.Paths)
                {
                    if (!GeometryValidator.CheckGeometry(Path, GeometryType.Polyline))
                    {
                        ToRemove.Add(Path);
                    }
                }

                if (ToRemove.Count > 0)
                {
                    foreach (var Remove in ToRemove)
                    {
                        Pl.Paths.Remove(Remove);
                    }
                }
            }
            else if (Geom is Polygon)
            {
                Polygon Pl = Geom as Polygon;

                List<PointCollection> ToRemove = new List<PointCollection>();

                foreach (var Ring in Pl.Rings)
                {
                    // Rings are checked under the Polyline rule, the same as polyline paths.
                    if (!GeometryValidator.CheckGeometry(Ring, GeometryType.Polyline))
                    {
                        ToRemove.Add(Ring);
                    }
                }

                if (ToRemove.Count > 0)
                {
                    foreach (var Remove in ToRemove)
                    {
                        Pl.Rings.Remove(Remove);
                    }
                }
            }

            return GeometryValidator.CheckGeometry(Geom);
        }
    }
}
