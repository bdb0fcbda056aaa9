/*
 * Covers coordinate handling: the Sjtsk/WGS84 transformer on one known point, the formatters that
 * write and read decimal and degree text, and the pickers that turn text, ST geometry and GPX into
 * map points and back. Pickers skip a line they cannot read and name it in Message instead of
 * failing the whole input. The WGS84 pickers return points already in Sjtsk, so their results are
 * checked against the transformer's output.
 */
using System.IO;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.CoordTransformations;
using Solvelin.WebGIS.Kernel.GBuilder.CoordFormaters;
using Solvelin.WebGIS.Kernel.GBuilder.GeometryPickers;
using Solvelin.WebGIS.Kernel.GBuilder.Gps;
using Solvelin.WebGIS.Kernel.GService.STGeometry;
using Xunit;

namespace Mapomat.Tests.Kernel
{
    public class CoordinateTests
    {
        [Fact]
        public void SjtskWgs84_KnownPointAndRoundTrip()
        {
            var transformer = new SjtskWgs84CoordTransformer();

            // Longitude comes first, then latitude; each axis must land within 50 units of the
            // reference point, and both come out negative.
            MapPoint sjtsk = transformer.TransformNormalized(14.4378, 50.0755);
            Assert.InRange(sjtsk.X, -741868, -741768);
            Assert.InRange(sjtsk.Y, -1044542, -1044442);

            MapPoint wgs = transformer.InverseTransformNormalized(sjtsk);
            // The inverse must return the input to six decimal places, so the pair is a true round
            // trip.
            Assert.Equal(14.4378, wgs.X, 6);
            Assert.Equal(50.0755, wgs.Y, 6);
        }

        [Fact]
        public void Formatters_WriteAndReadTheirOwnText()
        {
            // CfDecimal writes six decimals with a point and CfDecimalColon with a comma, which it
            // also reads back; CfInt rounds 12.6 up to 13 rather than truncating.
            Assert.Equal("12.500000", new CfDecimal().ValueToString(12.5));
            Assert.Equal("12,500000", new CfDecimalColon().ValueToString(12.5));
            Assert.Equal(12.5, new CfDecimalColon().ValueToDouble("12,5"));
            Assert.Equal("13", new CfInt().ValueToString(12.6));

            var dms = new CfDegMinSec();
            string text = dms.ValueToString(50.0755);
            // 50.0755 is 50° plus 0.0755 × 60 = 4.53 minutes, so 4' and 0.53 × 60 = 31.8 seconds,
            // written with four decimals.
            Assert.Equal("50°4'31.8000\"", text);
            Assert.Equal(50.0755, dms.ValueToDouble(text), 6);

            var dm = new CfDegMin();
            // 14.4378 gives 0.4378 × 60 = 26.268 minutes; the reader accepts the text with or
            // without the closing apostrophe.
            Assert.Equal("14°26.2680'", dm.ValueToString(14.4378));
            Assert.Equal(14.4378, dm.ValueToDouble("14°26.2680"), 6);
            Assert.Equal(14.4378, dm.ValueToDouble(dm.ValueToString(14.4378)), 6);
            // Text that cannot be read gives NaN instead of an exception.
            Assert.True(double.IsNaN(dms.ValueToDouble("abc")));
        }

        [Fact]
        public void SjtskPicker_ReadsTwoPointsAndReportsTheMalformedLine()
        {
            var picker = new GpSjtskEastNorth();

            // The third line cannot be read, so two points come back and that line's text is
            // expected in Message.
            Geometry[] points = picker.GetGeometries("-741818.5 -1044492.25\n-741000 -1045000\nxx 12\n");

            Assert.Equal(2, points.Length);
            Assert.Equal(-741818.5, ((MapPoint)points[0]).X);
            Assert.Contains("xx 12", picker.Message);
            // GetText writes X then Y with six decimals and a newline after each point, the same
            // form the picker reads.
            Assert.Equal("-741818.500000 -1044492.250000\n-741000.000000 -1045000.000000\n", picker.GetText(points));
        }

        [Fact]
        public void SouthWestPicker_SwapsAndNegatesTheAxes()
        {
            // Input is south then west as positive numbers; the picker swaps them and negates
            // both, so "1044492 741818" becomes (-741818, -1044492).
            var points = new GpSjtskSouthWest().GetGeometries("1044492 741818");

            Assert.Equal(-741818, ((MapPoint)points.Single()).X);
            Assert.Equal(-1044492, ((MapPoint)points.Single()).Y);
        }

        [Fact]
        public void Wgs84DegMinSecPicker_RoundTripsThroughText()
        {
            var picker = new GpWgs84LatLonPC();
            var origin = new SjtskWgs84CoordTransformer().TransformNormalized(14.4378, 50.0755);

            // Latitude is written first, then longitude, each as degrees, minutes and seconds
            // followed by a hemisphere letter.
            string text = picker.GetText(new Geometry[] { origin });
            Assert.StartsWith("50°4'31.80", text);
            Assert.Contains("\"N 14°26'16.0", text);

            // A malformed line is appended: the good line must come back to one decimal place and
            // the bad one must be named in Message.
            var back = (MapPoint)picker.GetGeometries(text + "50°4'xxN\n").Single();
            Assert.Equal(origin.X, back.X, 1);
            Assert.Equal(origin.Y, back.Y, 1);
            Assert.Contains("50°4'xxN", picker.Message);
        }

        [Fact]
        public void StGeometryPicker_ReadsTwoShapesAndReportsTheMalformedOne()
        {
            var picker = new GpSjtskEastNorthSTG();

            // Shapes are separated by ";" and line breaks; CIRCLE is expected to be reported while
            // the POINT and the two-vertex LINESTRING come through.
            Geometry[] shapes = picker.GetGeometries("POINT (-741818 -1044492);\r\nLINESTRING (-741000 -1045000, -740000 -1046000);\r\nCIRCLE (1 2);");

            Assert.Equal(2, shapes.Length);
            Assert.IsType<MapPoint>(shapes[0]);
            Assert.Equal(2, ((Polyline)shapes[1]).Paths[0].Count);
            Assert.Contains("CIRCLE (1 2)", picker.Message);

            var wgs = new GpWgs84LonLatSTG().GetGeometries("POINT (14.4378 50.0755);\r\nPOINT (16.6 49.2);");
            Assert.Equal(2, wgs.Length);
            // Transformed on input, the point falls in the same Sjtsk range as the known point
            // above.
            Assert.InRange(((MapPoint)wgs[0]).X, -741868, -741768);
        }

        [Fact]
        public void StGeometryParser_PolygonWithHoleRoundTripsAndHashes()
        {
            var polygon = new Polygon();
            polygon.Rings.Add(Geo.Points(0, 0, 0, 10, 10, 10, 10, 0, 0, 0));
            polygon.Rings.Add(Geo.Points(2, 2, 4, 2, 4, 4, 2, 4, 2, 2));

            string text = STGeometryParser.CreateSTGeometry(polygon);
            var back = Assert.IsType<Polygon>(STGeometryParser.CreateGeometry(text));

            Assert.Equal(2, back.Rings.Count);
            // Writing the parsed polygon again must reproduce the exact text, which pins both ring
            // order and number formatting.
            Assert.Equal(text, STGeometryParser.CreateSTGeometry(back));
            Assert.True(HashService.VerifyHash(back, HashService.CreateHash(polygon)));
            back.Rings[1][0].X = 3;
            // The hash follows the vertex coordinates: it matches the rebuilt polygon, but moving
            // one hole vertex from x=2 to x=3 makes verification fail.
            Assert.False(HashService.VerifyHash(back, HashService.CreateHash(polygon)));
        }

        [Fact]
        public void Gpx_WrittenThenReadBackByThePicker()
        {
            var route = new GpxRoute() { Name = "r" };
            route.RoutePoints.Add(new GpxRoutePoint() { Longitude = 14.1, Latitude = 50.1 });
            route.RoutePoints.Add(new GpxRoutePoint() { Longitude = 14.2, Latitude = 50.2 });
            var segment = new GpxTrackSegment();
            segment.TrackPoints.Add(new GpxTrackPoint() { Longitude = 14.3, Latitude = 50.3 });
            var track = new GpxTrack() { Name = "t" };
            track.Segments.Add(segment);

            var stream = new MemoryStream();
            using (var writer = new GpxWriter(stream))
            {
                writer.WriteWayPoint(new GpxWayPoint() { Name = "w", Longitude = 14.0, Latitude = 50.0 });
                writer.WriteRoute(route);
                writer.WriteTrack(track);
            }

            var picker = new GpWgs84Gpx();
            Geometry[] points = picker.GetGeometries(Encoding.UTF8.GetString(stream.ToArray()));

            // One waypoint, two route points and one track point give four points, with the track
            // point last at index 3.
            Assert.Equal(4, points.Length);
            // Picker output is in Sjtsk, so the point is transformed back to WGS84 before it is
            // compared with the written 14.3, 50.3.
            var wgs = new SjtskWgs84CoordTransformer().InverseTransformNormalized((MapPoint)points[3]);
            Assert.Equal(14.3, wgs.X, 6);
            Assert.Equal(50.3, wgs.Y, 6);
            // Text written by GetText must parse again into the same four points.
            Assert.Equal(4, picker.GetGeometries(picker.GetText(points)).Length);
        }

    }
}
