/*
 * Checks lengths, area and radius from MeasureManager, unit output and conversion from
 * MeasureResultFactory, and the raw MeasureCalculator sums, all on shapes whose answers can be
 * worked by hand.
 */
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.Measurement;
using Xunit;

namespace Mapomat.Tests.Kernel
{
    public class MeasureTests
    {

        [Fact]
        public void Polyline_LengthsAndOutputInKilometres()
        {
            var line = new Polyline();
            line.Paths.Add(Geo.Points(0, 0, 3000, 4000, 3000, 5000));

            MeasureResultDef result = MeasureManager.Measure(line, MeasureMode.PolyLine);

            // Segments measure 5000 and 1000, so the total is 6000 and SegmentLength reports the
            // last segment, 1000.
            Assert.Equal(6000, result.TotalLength, 6);
            Assert.Equal(1000, result.SegmentLength, 6);
            // LengthUnits is static, so finally puts it back to meters and other tests never see
            // kilometers; the expected text uses a decimal comma.
            MeasureResultFactory.LengthUnits = MeasureUnits.Kilometer;
            try
            {
                Assert.Contains("6,00 km", MeasureResultFactory.GetOutput(result));
            }
            finally
            {
                MeasureResultFactory.LengthUnits = MeasureUnits.Meter;
            }
        }

        [Fact]
        public void Polygon_PerimeterAndAreaInHectares()
        {
            var polygon = new Polygon();
            polygon.Rings.Add(Geo.Points(0, 0, 200, 0, 200, 100, 0, 100, 0, 0));

            MeasureResultDef result = MeasureManager.Measure(polygon, MeasureMode.Polygon);

            // A 200 × 100 rectangle has a perimeter of 600 and an area of 20000, which ConvertArea
            // turns into 2 hectares.
            Assert.Equal(600, result.TotalLength, 6);
            Assert.Equal(20000, result.TotalArea, 6);
            Assert.Equal(2, MeasureResultFactory.ConvertArea(result.TotalArea, MeasureUnits.Hectar), 6);
        }

        [Fact]
        public void Circle_RadiusAndAreaCloseToTheTrueCircle()
        {
            var circle = new Circle(new MapPoint(0, 0), 100);

            MeasureResultDef result = MeasureManager.Measure(circle, MeasureMode.Circle);

            Assert.Equal(100, result.Radius, 6);
            // π × 100² is about 31416; the range tops out there and allows a slightly smaller
            // approximated area.
            Assert.InRange(result.TotalArea, 31300, 31416);
        }

        [Fact]
        public void Calculator_DistanceAndOpenOrClosedLength()
        {
            var square = Geo.Points(0, 0, 10, 0, 10, 10, 0, 10);

            Assert.Equal(5, MeasureCalculator.CalculateDistance(new MapPoint(0, 0), new MapPoint(3, 4)), 6);
            // The four corners are left open: 30 without the closing edge, 40 with the edge back
            // to (0, 0).
            Assert.Equal(30, MeasureCalculator.CalculateTotalLength(square, false), 6);
            Assert.Equal(40, MeasureCalculator.CalculateTotalLength(square, true), 6);
            Assert.Equal(100, MeasureCalculator.CalculateTotalArea(square), 6);
        }
    }
}
