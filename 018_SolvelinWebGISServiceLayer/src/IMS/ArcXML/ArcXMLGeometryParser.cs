/*
 * Converts between ArcXML shape markup and the ArcGIS client's geometry classes, in both
 * directions. Parsing dispatches on the element name to a reader for each type, and every reader
 * collects POINT x/y attributes into point collections before it builds the client geometry.
 * Writing first checks that all geometries in a list share one exact runtime type. It then opens a
 * MULTIPOINT, POLYLINE or POLYGON element and appends the POINT, PATH or RING markup of each
 * geometry. Coordinates are written with a fixed en-US culture, so the output does not depend on
 * the thread's culture.
 */
using ESRI.ArcGIS.Client.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Solvelin.WebGIS.ServiceLayer.IMS.ArcXML
{
    public class ArcXMLGeometryParser
    {

#region Tools for parsing ArcXML into Geometries

        /// <summary>
        /// The full element name is matched case-sensitively. A lowercase name, or a namespaced one
        /// (whose XName text includes the namespace in braces), falls to the default case and
        /// returns null instead of throwing.
        /// </summary>
        public static Geometry ParseArcXMLShape(XElement ArcXMLShape)
        {
            Geometry Result = null;
            switch (ArcXMLShape.Name.ToString())
            {
                case "MULTIPOINT": Result = ParseXMLMultipoint(ArcXMLShape); break;
                case "POLYLINE":   Result = ParseXMLPolyline(ArcXMLShape); break;
                case "POLYGON":    Result =  ParseXMLPolygon(ArcXMLShape); break;
                default: break;
            }
            return Result;
        }

        /// <summary>
        /// Holds a coordinate pair read from the x and y attribute strings before it becomes a
        /// MapPoint.
        /// </summary>
        private struct ArcXMLPoint
        {
            public ArcXMLPoint(string X, string Y)
            {
                this.X = Extensions.ParseDouble(X, double.NaN);
                this.Y = Extensions.ParseDouble(Y, double.NaN);
            }
            public double X;
            public double Y;
        }
        private static Geometry ParseXMLMultipoint(XElement ArcXMLShape)
        {
            IEnumerable<ArcXMLPoint> Points = ParseArcXMLPointCollection(ArcXMLShape);
            Geometry Result = null;
            // A single POINT yields a plain MapPoint rather than a one-point MultiPoint, so a
            // MULTIPOINT element can come back as either type. Zero points give an empty
            // MultiPoint.
            if (Points.Count() == 1)
            {
                Result = new MapPoint(Points.ElementAt(0).X, Points.ElementAt(0).Y);
            }
            else
            {
                Result = new MultiPoint(CreatePointCollection(Points));
            }
            return Result;
        }

        private static Geometry ParseXMLPolyline(XElement ArcXMLShape)
        {
            // Each direct PATH child becomes one path of the Polyline, in document order. A
            // POLYLINE with no PATH children gives an empty Polyline.
            var Paths = from pX in ArcXMLShape.Elements("PATH")
                        select new { Points = ParseArcXMLPointCollection(pX) };
            Polyline Result = new Polyline();
            foreach (var Path in Paths)
            {
                Result.Paths.Add(CreatePointCollection(Path.Points));
            }
            return Result;
        }

        private static Geometry ParseXMLPolygon(XElement ArcXMLShape)
        {
            var Paths = from pX in ArcXMLShape.Elements("RING")
                        select new { Points = ParseArcXMLPointCollection(pX), 
                                     Holes  = from pHole in pX.Elements("HOLE")
                                              select new { Points = ParseArcXMLPointCollection(pHole) } };
            Polygon Result = new Polygon();
            // Rings and their HOLE children are flattened into Polygon.Rings in document order,
            // with each outer ring followed directly by its holes. For example, two RINGs where
            // the first has one HOLE give Rings [ring1, hole1, ring2], and nothing in the result
            // marks which entries were holes.
            foreach (var Ring in Paths)
            {
                Result.Rings.Add(CreatePointCollection(Ring.Points));
                foreach (var Hole in Ring.Holes)
                {
                    Result.Rings.Add(CreatePointCollection(Hole.Points));
                }
            }
            return Result;
        }

        /// <summary>
        /// Reads only direct POINT children, in order. They are materialised into a list, so the
        /// Count and ElementAt calls in the multipoint reader do not re-run the query.
        /// </summary>
        private static IEnumerable<ArcXMLPoint> ParseArcXMLPointCollection(XElement ArcXMLShapeElement)
        {
            var CoordinatPairs = from pX in ArcXMLShapeElement.Elements("POINT")
                                 select new { X = pX.Attribute("x").Value, Y = pX.Attribute("y").Value };
            List<ArcXMLPoint> Result = new List<ArcXMLPoint>();
            foreach (var Pair in CoordinatPairs)
            {
                Result.Add(new ArcXMLPoint(Pair.X, Pair.Y));
            }
            return Result;
        }

        private static PointCollection CreatePointCollection(IEnumerable<ArcXMLPoint> Points)
        {
            PointCollection Collection = new PointCollection();
            foreach (ArcXMLPoint aPoint in Points)
            {
                Collection.Add(new MapPoint(aPoint.X, aPoint.Y));
            }
            return Collection;
        }

#endregion

#region Tools for setting up ArcXML Geometries

        /// <summary>
        /// A fixed en-US culture writes doubles with a period as the decimal separator. For
        /// example, 1336439.125 stays "1336439.125" even where the thread culture uses a comma.
        /// </summary>
        private static System.Globalization.CultureInfo cCInfo = new System.Globalization.CultureInfo("en-US");

        public static string CreateArcXMLShape(List<Geometry> GeometryValues)
        {
            GeometryType DataType = CheckGeometryType(GeometryValues);
            // A list of mixed types returns null here, which differs from the empty string the
            // other overloads return when nothing matches.
            if (DataType == GeometryType.different) return null;
            return CreateArcXMLShape(DataType, GeometryValues);
        }

        /// <summary>
        /// Opens one wrapper element for the whole list and appends the markup of each geometry
        /// inside it. The unknown and different values match no case and produce an empty string.
        /// </summary>
        public static string CreateArcXMLShape(GeometryType GeometryType, List<Geometry> GeometryValues)
        {
            System.Text.StringBuilder Result = new System.Text.StringBuilder();
            switch (GeometryType)
            {
                // Points and multipoints share the MULTIPOINT wrapper. For example, MapPoints
                // (1.5, 2) and (3, 4) give <MULTIPOINT><POINT x="1.5" y="2"/><POINT x="3"
                // y="4"/></MULTIPOINT>.
                case GeometryType.point: 
                case GeometryType.multipoint:
                    Result.Append("<MULTIPOINT>");
                    foreach (Geometry aGeometry in GeometryValues)
                    {
                        Result.Append(CreateArcXMLShape(aGeometry));
                    }
                    Result.Append("</MULTIPOINT>");
                    break;
                case GeometryType.polyline:
                    Result.Append("<POLYLINE>");
                    foreach (Geometry aGeometry in GeometryValues)
                    {
                        Result.Append(CreateArcXMLShape(aGeometry));
                    }
                    Result.Append("</POLYLINE>");
                    break;
                case GeometryType.polygon:
                    Result.Append("<POLYGON>");
                    foreach (Geometry aGeometry in GeometryValues)
                    {
                        Result.Append(CreateArcXMLShape(aGeometry));
                    }
                    Result.Append("</POLYGON>");
                    break;
            }
            return Result.ToString();
        }

        /// <summary>
        /// Returns bare POINT elements for points and multipoints, or one PATH or RING element per
        /// part for polylines, polygons and envelopes. Any other geometry type returns an empty string.
        /// </summary>
        public static string CreateArcXMLShape(Geometry Shape)
        {
            string Result = "";
            if (Shape is MapPoint)
            {
                MapPoint P = (MapPoint)Shape;
                // A lone point is wrapped in a one-element collection so it can reuse the
                // collection writer.
                PointCollection MP = new PointCollection();
                MP.Add(P);
                Result = ArcXMLGeometryCreate(MP);
            }
            else if (Shape is MultiPoint)
            {
                Result = ArcXMLGeometryCreate(((MultiPoint)Shape).Points);
            }
            else if (Shape is Polyline)
            {
                Polyline PL = (Polyline)Shape;
                Result = ArcXMLGeometryCreate("PATH", PL.Paths);
            }
            else if (Shape is Polygon)
            {
                Polygon PG = (Polygon)Shape;
                Result = ArcXMLGeometryCreate("RING", PG.Rings);
            }
            else if (Shape is Envelope)
            {
                Envelope E = (Envelope)Shape;
                PointCollection R = new PointCollection();
                R.Add(new MapPoint(E.XMin, E.YMin));
                R.Add(new MapPoint(E.XMin, E.YMax));
                R.Add(new MapPoint(E.XMax, E.YMax));
                R.Add(new MapPoint(E.XMax, E.YMin));
                R.Add(new MapPoint(E.XMin, E.YMin));
                System.Collections.ObjectModel.ObservableCollection<PointCollection> Rings = new System.Collections.ObjectModel.ObservableCollection<PointCollection>();
                Rings.Add(R);
                Result = ArcXMLGeometryCreate("RING", Rings);
            }
            return Result;
        }

        private static string ArcXMLGeometryCreate(PointCollection Shape)
        {
            System.Text.StringBuilder Result = new System.Text.StringBuilder();
            AppendPointCollection(ref Result, Shape);
            return Result.ToString();
        }

        /// <summary>
        /// Writes the points of every collection in Shape, in order, each collection inside its own
        /// element named TagName.
        /// </summary>
        private static string ArcXMLGeometryCreate(string TagName, System.Collections.ObjectModel.ObservableCollection<PointCollection> Shape)
        {
            System.Text.StringBuilder Result = new System.Text.StringBuilder();
            foreach (PointCollection PC in Shape)
            {
                Result.AppendFormat("<{0}>", TagName);
                AppendPointCollection(ref Result, PC);
                Result.AppendFormat("</{0}>", TagName);
            }
            return Result.ToString();
        }

        /// <summary>
        /// Appends one self-closing POINT element per point to the caller's builder, in collection
        /// order.
        /// </summary>
        private static void AppendPointCollection(ref System.Text.StringBuilder SB, PointCollection PCollection)
        {
            foreach (MapPoint P in PCollection)
            {
                SB.AppendFormat("<POINT x=\"{0}\" y=\"{1}\"/>", P.X.ToString(cCInfo), P.Y.ToString(cCInfo));
            }
        }

        /// <summary>
        /// Classifies by the type of the first element, then requires every element to have exactly
        /// that runtime type. For example, a MapPoint followed by a MultiPoint returns different,
        /// even though both would be written inside MULTIPOINT.
        /// </summary>
        private static GeometryType CheckGeometryType(List<Geometry> GeometryValues)
        {
            GeometryType Result = GeometryType.unknown;
            Geometry Geo = GeometryValues[0];
            if (Geo is MapPoint)
            {
                Result = GeometryType.point;
            }
            else if (Geo is MultiPoint)
            {
                Result = GeometryType.multipoint;
            }
            else if (Geo is Polyline)
            {
                Result = GeometryType.polyline;
            }
            else if (Geo is Polygon)
            {
                Result = GeometryType.polygon;
            }
            else if (Geo is Envelope)
            {
                Result = GeometryType.polygon;
            }
            foreach (Geometry aGeometry in GeometryValues)
            {
                if (!aGeometry.GetType().Equals(Geo.GetType())) return GeometryType.different; 
            }
            return Result;
        }

#endregion

        /// <summary>
        /// different marks a list with mixed types; unknown marks a first element of no recognised
        /// type.
        /// </summary>
        public enum GeometryType { point, multipoint, polyline, polygon, unknown, different };
    }
}
