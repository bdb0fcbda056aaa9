/*
 * Reads and writes a WKT-like text form of geometry. Parsing normalizes line breaks and stray
 * separators, takes the shape keyword from the first token, collects every innermost parenthesized
 * coordinate list into an STGeometryCoords and maps the keyword to one of four client shapes;
 * polygons go through NTSGeometryHelper.BuildPolygon so nested rings become holes. Writing emits
 * the keyword followed by parenthesized point lists with numbers in en-US format. Text written by
 * CreateSTGeometry parses back to the same shape type.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.Client.Geometry;
using System.Globalization;
using System.Collections.ObjectModel;

namespace Solvelin.WebGIS.Kernel.GService.STGeometry
{
    /// <summary>
    /// STGeometry解析器
    /// </summary>
    public class STGeometryParser
    {
        #region 常數

        /// <summary>
        /// Fixed en-US culture so parsing and formatting use '.' as the decimal separator whatever
        /// the thread culture is.
        /// </summary>
        private static CultureInfo cCInfo = new CultureInfo("en-US");

        /// <summary>
        /// 處理 ( , ) 前邊之半型逗是與半型空白
        /// </summary>
        private static Regex PreparseA = new Regex(@"([, ])+([\n\r\t])+");
        /// <summary>
        /// 處理換行符號
        /// </summary>
        private static Regex PreparseB = new Regex(@"([\n\r\t])+");
        /// <summary>
        /// 處理 ( , ) 前邊之半型逗是與半型空白
        /// </summary>
        private static Regex PreparseC = new Regex(@"([, ])+\)");

        /// <summary>
        /// 座標群
        /// </summary>
        private static Regex _STGeometryCoordGroup = new Regex(@"\({1,1}[0-9\-\+eE\., ]+\){1,1}");
        /// <summary>
        /// 座標
        /// </summary>
        private static Regex _STGeometryCoords = new Regex(@"[0-9\-\+eE\., ]+");

        public enum GeometryType
        {
            unsupported = 0,
            point = 1,
            multipoint = 2,
            polyline = 3,
            polygon = 4,
        }

        /// <summary>
        /// Shape keywords recognized in the text; several map onto the same client shape.
        /// </summary>
        public enum STGeometryType
        {
            unsupported = 0,
            point = 1,
            multipoint = 2,
            linestring = 3,
            multilinestring = 4,
            polyline = 5,
            polygon = 6,
            multipolygon = 7,
        } 
        #endregion

        #region 解析

        /// <summary>
        /// 解析STGeometry為Geometry
        /// </summary>
        /// <param name="STGeometry">STGeometry字串</param>
        /// <returns>Esri_Geometry_Geometry</returns>
        public static Geometry CreateGeometry(string STGeometry)
        {
            STGeometryCoords Coords;
            STGeometryType STGeometryType;
            // Parses the text into coordinate groups and a keyword type, then builds the shape
            // from them.
            ParseGeometry(STGeometry, out Coords, out STGeometryType);

            return CreateGeometry(Coords, STGeometryType);
        }

        /// <summary>
        /// 解析座標到Geometry
        /// </summary>
        /// <param name="Coords">座標</param>
        /// <param name="STGeometryType">STGeometry種類</param>
        /// <returns></returns>
        public static Geometry CreateGeometry(STGeometryCoords Coords, STGeometryType STGeometryType)
        {
            // Point takes the first point of the first group, multipoint only the first group,
            // polyline every group as a path, polygon every group as a ring. An unsupported
            // keyword returns null; point and multipoint throw when no group was found.
            GeometryType GeometryType = ParseGeometryType(STGeometryType);
            Geometry ReturnValue = null;

            switch (GeometryType)
            {
                case GeometryType.point:
                    ReturnValue = Coords.PointGroups[0][0];
                    break;
                case GeometryType.multipoint:
                    ReturnValue = new MultiPoint() { Points = Coords.PointGroups[0] };
                    break;
                case GeometryType.polyline:
                    // The parsed collection object itself becomes the Paths, not a copy.
                    ReturnValue = new Polyline() { Paths = Coords.PointGroups };
                    break;
                case GeometryType.polygon:
                    Polygon P = new Polygon();
                    P.Rings = Coords.PointGroups;
                    // Rings inside others become holes here; if NTS rejects a ring, the
                    // unprocessed polygon comes back.
                    P = Kernel.GService.NTS.NTSGeometryHelper.BuildPolygon(P);
                    ReturnValue = P;
                    break;
                case GeometryType.unsupported:
                    break;
            }

            return ReturnValue;
        }

        /// <summary>
        /// 解析STGeometry為Geometry
        /// </summary>
        /// <param name="Shape">STGeometry字串</param>
        /// <param name="Coords">座標</param>
        /// <param name="STGeometryType">STGeometry種類</param>
        public static void ParseGeometry(string Shape, out STGeometryCoords Coords, out STGeometryType STGeometryType)
        {
            // A null Shape passes through Preparse but throws NullReferenceException in
            // ParseSTGeometryType.
            string s = Preparse(Shape);
            STGeometryType = ParseSTGeometryType(s);
            Coords = ParsePointCollectionMultiple(s);
        }

        private static STGeometryCoords ParsePointCollectionMultiple(string Shape)
        {
            STGeometryCoords C = new STGeometryCoords();
            // One group per innermost list in text order; text with no such list yields an object
            // with no groups.
            foreach (Match m in _STGeometryCoordGroup.Matches(Shape))
            {
                ParsePointCollection(_STGeometryCoords.Match(m.Value).Value, C);
            }

            return C;
        }

        private static void ParsePointCollection(string Coordinates, STGeometryCoords CoordGroups)
        {
            // Commas separate points and spaces separate numbers; the first two numbers are X and
            // Y and further ones are ignored. Example: '1.5 2, 3 4' gives (1.5, 2) and (3, 4). A
            // point with fewer than two numbers, or a number double.Parse rejects, throws.
            string[] SCoords = Coordinates.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            PointCollection PC = CoordGroups.AddPointGroup();

            char[] S = { ' ' };
            string[] CP;
            double X, Y;
            foreach (string s in SCoords)
            {
                CP = s.Split(S, StringSplitOptions.RemoveEmptyEntries);
                X = double.Parse(CP[0], cCInfo);
                Y = double.Parse(CP[1], cCInfo);
                PC.Add(new ESRI.ArcGIS.Client.Geometry.MapPoint(X, Y));
            }
        }

        private static string Preparse(string Input)
        {
            if (Input == null) return null;

            // The passes run in order A, B, C, so a separator before a line break merges with it
            // before bare line breaks are turned into commas.
            string output = PreparseA.Replace(Input, ",");
            output = PreparseB.Replace(output, ",");
            output = PreparseC.Replace(output, ")");
            return output;
        } 
        #endregion

        #region 創建

        /// <summary>
        /// 創建STGeometry
        /// </summary>
        /// <param name="Shape">Geometry</param>
        /// <returns>傳回STGeometry字串</returns>
        public static string CreateSTGeometry(Geometry Shape)
        {
            // Tests runtime type with MapPoint first; any other type, or null, yields an empty
            // string. Examples: MapPoint (1.5, 2) gives 'point (1.5 2)', and a Polyline with paths
            // (0 0, 1 1) and (2 2, 3 3) gives 'multilinestring ((0 0, 1 1),(2 2, 3 3))'. Polygon
            // rings, holes included, are written in stored order.
            string strSTGeometry = "";

            if (Shape as MapPoint != null)
            {
                MapPoint tempMapPoint = (MapPoint)Shape;
                PointCollection tempPointCollection = new PointCollection();
                tempPointCollection.Add(tempMapPoint);

                strSTGeometry = STGeometryCreate("point", tempPointCollection);
            }
            else if (Shape as MultiPoint != null)
            {
                MultiPoint tempMultiPoint = (MultiPoint)Shape;

                strSTGeometry = STGeometryCreate("multipoint", tempMultiPoint.Points);
            }
            else if (Shape as Polyline != null)
            {
                Polyline tempPolyline = (Polyline)Shape;

                strSTGeometry = STGeometryCreate("multilinestring", tempPolyline.Paths);
            }
            else if (Shape as Polygon != null)
            {
                Polygon tempPolygon = (Polygon)Shape;

                strSTGeometry = STGeometryCreate("polygon", tempPolygon.Rings);
            }

            return strSTGeometry;
        }

        /// <summary>
        /// Single-list form used for point and multipoint: keyword, a space, then one parenthesized
        /// point list.
        /// </summary>
        private static string STGeometryCreate(string GeometryName, PointCollection Shape)
        {
            StringBuilder SB = new StringBuilder();
            SB.AppendFormat("{0} ", GeometryName);

            AppendPointCollection(ref SB, Shape);

            return SB.ToString();
        }

        private static string STGeometryCreate(string GeometryName, ObservableCollection<PointCollection> Shape)
        {
            // The splitter is empty for the first group and ',' afterwards, so groups join without
            // a space while points inside a group use ', '.
            string strSplitter = "";

            StringBuilder SB = new StringBuilder();
            SB.AppendFormat("{0} (", GeometryName);
            foreach (PointCollection pc in Shape)
            {
                SB.Append(strSplitter);
                AppendPointCollection(ref SB, pc);
                strSplitter = ",";
            }
            SB.Append(")");

            return SB.ToString();
        }


        private static void AppendPointCollection(ref StringBuilder SB, PointCollection PCollection)
        {
            string splitter = "";
            SB.Append("(");
            foreach (MapPoint mP in PCollection)
            {
                SB.AppendFormat("{0}{1} {2}", splitter, mP.X.ToString(cCInfo), mP.Y.ToString(cCInfo));
                splitter = ", ";
            }
            SB.Append(")");
        }
        #endregion

        #region Other

        /// <summary>
        /// 解析STGeometry類型
        /// </summary>
        /// <param name="STGeometry">STGeometry字串</param>
        /// <returns></returns>
        private static STGeometryType ParseSTGeometryType(string STGeometry)
        {
            // The keyword is the first space-delimited token after trimming, matched
            // case-insensitively; 'point(1 2)' yields the token 'point(1', which matches nothing
            // and is unsupported.
            string a = STGeometry.Trim().Split(new char[] { ' ' })[0];

            switch (a.ToLower())
            {
                case "point":
                    return STGeometryType.point;
                case "multipoint":
                    return STGeometryType.multipoint;
                case "linestring":
                    return STGeometryType.linestring;
                case "multilinestring":
                    return STGeometryType.multilinestring;
                case "polyline":
                    return STGeometryType.polyline;
                case "polygon":
                    return STGeometryType.polygon;
                case "multipolygon":
                    return STGeometryType.multipolygon;
                default:
                    return STGeometryType.unsupported;
            }
        }

        /// <summary>
        /// 解析Geometry類型
        /// </summary>
        /// <param name="Geometry">ESRI Geometry</param>
        /// <returns></returns>
        private static GeometryType ParseGeometryType(Geometry Geometry)
        {
            // Checks runtime types in the same order as CreateSTGeometry; anything else, including
            // null, is unsupported.
            if (Geometry as MapPoint != null)
                return GeometryType.point;
            else if (Geometry as MultiPoint != null)
                return GeometryType.multipoint;
            else if (Geometry as Polyline != null)
                return GeometryType.polyline;
            else if (Geometry as Polygon != null)
                return GeometryType.polygon;
            else
                return GeometryType.unsupported;
        }

        private static GeometryType ParseGeometryType(STGeometryType GeometryType)
        {
            // linestring, multilinestring and polyline all become polyline; polygon and
            // multipolygon become polygon.
            switch (GeometryType)
            {
                case STGeometryType.unsupported:
                    return STGeometryParser.GeometryType.unsupported;
                case STGeometryType.point:
                    return STGeometryParser.GeometryType.point;
                case STGeometryType.multipoint:
                    return STGeometryParser.GeometryType.multipoint;
                case STGeometryType.linestring:
                    return STGeometryParser.GeometryType.polyline;
                case STGeometryType.multilinestring:
                    return STGeometryParser.GeometryType.polyline;
                case STGeometryType.polyline:
                    return STGeometryParser.GeometryType.polyline;
                case STGeometryType.polygon:
                    return STGeometryParser.GeometryType.polygon;
                case STGeometryType.multipolygon:
                    return STGeometryParser.GeometryType.polygon;
                default:
                    return STGeometryParser.GeometryType.unsupported;
            }
        } 
        #endregion
    }
}
