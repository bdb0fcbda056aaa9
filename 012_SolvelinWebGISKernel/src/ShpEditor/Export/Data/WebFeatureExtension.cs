/*
 * Converts a serializable web feature into a NetTopologySuite Feature. The client geometry becomes
 * a NetTopologySuite geometry through one shared GeometryFactory, with polygon rings split into
 * shells and holes by the feature's Holes indexes. Each string attribute is turned into a typed
 * value chosen by its declared DataValueType and Precision. Text that cannot be parsed does not
 * throw: dates become an empty string, decimals become NaN and integers become 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;

using IGeometry = NetTopologySuite.Geometries.Geometry;
using ILineString = NetTopologySuite.Geometries.LineString;
using Coordinate = NetTopologySuite.Geometries.Coordinate;

using NetTopologySuite.Features;

using Solvelin.WebGIS.Kernel.ShpEditor.Support;


namespace Solvelin.WebGIS.Kernel.ShpEditor.Export.Data
{
    public static class WebFeatureExtension
    {
        /// <summary>
        /// Builds the geometry first, then fills a new AttributesTable with one entry per web
        /// attribute, keeping the list order.
        /// </summary>
        public static Feature ToNTSFeature(this WebFeature Feature)
        {
            NetTopologySuite.Features.Feature _F = new NetTopologySuite.Features.Feature();
            _F.Geometry = EsriGeometryToNTSGeometry(Feature.Geometry, Feature.Holes);
            AttributesTable EAttributes = new AttributesTable();
            object value;
            foreach (var item in Feature.Attributes)
            {
                // Value is declared as string, so the check below is false only for a null Value,
                // which is added to the table as null.
                value = item.Value;
                if (value is string)
                {
                    // Date text becomes a yyyyMMdd string rather than a DateTime, e.g. "5.3.2020"
                    // becomes "20200305".
                    if (item.Type == DataAdapter.DataValueType.Date)
                        value = CreateDateTime((string)value);
                    else if (item.Type == DataAdapter.DataValueType.Number)
                    {
                        // A precision above zero yields a double; zero or a negative precision
                        // yields a long. For example, "12,5" with Precision 1 gives 12.5, and "12"
                        // with Precision 0 gives 12.
                        if (item.Precision > 0)
                            value = CreateDouble((string)value);
                        else
                            value = CreateInt((string)value);
                    }
                    else
                        value = CodePageHelper.ConvertToCP1250(item.Value);
                }
                EAttributes.Add(item.Name, value);
            }
            _F.Attributes = EAttributes;
            return _F;
        }
        #region Private Methods

        /// <summary>
        /// One factory is shared by every conversion, so all created geometries use its default
        /// settings.
        /// </summary>
        private static NetTopologySuite.Geometries.GeometryFactory _GF = new NetTopologySuite.Geometries.GeometryFactory();

        private static IGeometry EsriGeometryToNTSGeometry(Geometry Geom)
        {
            return EsriGeometryToNTSGeometry(Geom, null);
        }

        /// <summary>
        /// Handles MapPoint, MultiPoint, Polyline and Polygon; any other geometry, or null, leaves
        /// the result null.
        /// </summary>
        private static IGeometry EsriGeometryToNTSGeometry(Geometry Geom, int[] Holes)
        {
            IGeometry _G = null;

            if (Geom is MapPoint)
            {
                MapPoint mpoint = (MapPoint)Geom;
                _G = _GF.CreatePoint(new Coordinate(mpoint.X, mpoint.Y));
            }
            else if (Geom is MultiPoint)
            {
                PointCollection Points = ((MultiPoint)Geom).Points;
                _G = _GF.CreateMultiPointFromCoords(EsriPointCoolectionToNTSCoordinates(Points));
            }
            else if (Geom is Polyline)
            {
                // Each path becomes its own line string, so even a single-path polyline is
                // returned as a multi-line string.
                var lines = ((Polyline)Geom).Paths;
                ILineString[] _LS = new ILineString[lines.Count];
                for (int i = 0; i < lines.Count; i++)
                    _LS[i] = _GF.CreateLineString(EsriPointCoolectionToNTSCoordinates(lines[i]));
                _G = _GF.CreateMultiLineString(_LS);
            }
            else if (Geom is Polygon)
            {
                // Without Holes every ring is a shell. With Holes, for example rings 0, 1 and 2
                // with Holes {1}, rings 0 and 2 become shells and ring 1 becomes a hole.
                var rings = ((Polygon)Geom).Rings;
                List<PointCollection> HoleRings = new List<PointCollection>();
                List<PointCollection> ShellRings = new List<PointCollection>();
                if (Holes != null)
                {
                    for (int i = 0; i < rings.Count; i++)
                    {
                        if (Holes.Contains(i))
                            HoleRings.Add(rings[i]);
                        else
                            ShellRings.Add(rings[i]);
                    }
                }
                else
                    ShellRings.AddRange(rings);
                // Every shell is built as a separate polygon without interior rings, and the
                // shells are gathered into one multipolygon.
                _G = _GF.CreateMultiPolygon(ShellRings.Select(x => new NetTopologySuite.Geometries.Polygon(new NetTopologySuite.Geometries.LinearRing(EsriPointCoolectionToNTSCoordinates(x)))).ToArray());
                
                if (HoleRings.Count > 0)
                {
                    // The hole rings are built as polygons too, and the symmetric difference then
                    // takes away the area they share with the shells.
                    _G = _G.SymmetricDifference(_GF.CreateMultiPolygon(HoleRings.Select(x => new NetTopologySuite.Geometries.Polygon(new NetTopologySuite.Geometries.LinearRing(EsriPointCoolectionToNTSCoordinates(x)))).ToArray()));
                }
            }
            return _G;
        }

        /// <summary>
        /// Copies only X and Y, so the resulting coordinates are two-dimensional; an empty
        /// collection gives an empty array.
        /// </summary>
        private static Coordinate[] EsriPointCoolectionToNTSCoordinates(PointCollection PCollection)
        {
            var coors = new Coordinate[PCollection.Count];
            MapPoint p;
            for (int i = 0; i < PCollection.Count; i++)
            {
                p = PCollection[i];
                coors[i] = new Coordinate(p.X, p.Y);
            }
            return coors;
        }

        private static string CreateDateTime(string cValue)
        {
            System.DateTime dt;
            // Tries each listed pattern with the invariant culture and allows surrounding white
            // space; a time part is accepted when parsing but dropped from the output.
            if (DateTime.TryParseExact(cValue, new string[] { "dd.MM.yyyy", "d.M.yyyy", "dd/MM/yyyy", "d/M/yyyy", "yyyyMMdd", "d.M.yyyy H:mm", "d.M.yyyy H:mm:ss" }, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AllowWhiteSpaces, out dt))
                return dt.ToString("yyyyMMdd");
            // When no pattern matches, the attribute is stored as an empty string.
            return string.Empty;
        }

        private static double CreateDouble(string cValue)
        {
            // A comma is swapped for a dot so that both "3,5" and "3.5" parse as 3.5. Thousand
            // separators are not allowed, so "1,234.5" becomes "1.234.5" and fails.
            string _t = cValue.Replace(",", ".");
            double _d;
            if (double.TryParse(_t, System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out _d))
                return _d;
            // Unparseable text yields NaN instead of throwing.
            return double.NaN;
        }

        private static long CreateInt(string cValue)
        {
            long _d;
            // Decimal text such as "3.5" is not allowed by NumberStyles.Integer, so it fails here
            // and yields 0.
            if (long.TryParse(cValue, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out _d))
                return _d;
            return 0;
        }
        #endregion
    }
}
