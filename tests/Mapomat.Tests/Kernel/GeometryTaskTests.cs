/*
 * Runs the geometry editing tasks on small hand-built graphics: buffer, cut at a point, cut by a
 * line, merge and explode, generalizing within an area, snapping, and the topology check. Line and
 * Square wrap Geo.Points pairs into Graphic objects. Buffer, the cuts, Merge and Explode return
 * units whose Output holds new graphics, while Generalize and Snap are checked on the graphics
 * passed in, so they change geometry in place.
 */
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;
using Solvelin.WebGIS.Kernel.GService.GeometryTask;
using Solvelin.WebGIS.Kernel.Interfaces;
using Xunit;

namespace Mapomat.Tests.Kernel
{
    public class GeometryTaskTests
    {

        private static Graphic Line(params double[] xy)
        {
            var line = new Polyline();
            line.Paths.Add(Geo.Points(xy));
            return new Graphic() { Geometry = line };
        }

        private static Graphic Square(double x, double y, double size)
        {
            var polygon = new Polygon();
            // Corners run from (x, y) around and back to (x, y), so the ring is closed with five
            // points.
            polygon.Rings.Add(Geo.Points(x, y, x + size, y, x + size, y + size, x, y + size, x, y));
            return new Graphic() { Geometry = polygon };
        }

        private static double Area(Geometry g)
        {
            return ((Polygon)g).ReturnArea();
        }

        [Fact]
        public void Buffer_OfAPoint_IsAboutACircleOfTheDistance()
        {
            var result = new BufferTask().CreateBuffer(new List<Graphic> { new Graphic() { Geometry = new MapPoint(100, 200) } }, new List<double> { 10 });

            var buffer = Assert.IsType<Polygon>(result.Single().Output.Single().Geometry);
            // A true circle of radius 10 has an area of about 314.16; the range allows the
            // buffer's straight-edged shape to come out slightly smaller.
            Assert.InRange(Area(buffer), 300, 315);
            Assert.Equal(100, buffer.Extent.GetCenter().X, 6);
        }

        [Fact]
        public void CutAtPoint_SplitsTheLineAtTheVertexInTheArea()
        {
            var line = Line(0, 0, 50, 0, 100, 0);

            // The envelope is a 2 × 2 box around the vertex at (50, 0), so the line splits there
            // into two parts whose lengths still add up to 100.
            var result = new CutAtPointTask().Cut(new List<Graphic> { line }, new Envelope(49, -1, 51, 1));

            var parts = result.SelectMany(u => u.Output).Select(g => (Polyline)g.Geometry).ToList();
            Assert.Equal(2, parts.Count);
            Assert.Equal(100, parts.Sum(p => p.ReturnLength()), 6);
        }

        [Fact]
        public void CutByPolyline_CutsTheCrossedLineInTwo()
        {
            var target = Line(0, 0, 100, 0);
            var cutter = Line(40, -10, 40, 10);

            var result = new CutPolylineTask().Cut(new List<Graphic> { target }, new List<Graphic> { cutter });

            var lengths = result.SelectMany(u => u.Output).Select(g => ((Polyline)g.Geometry).ReturnLength()).OrderBy(x => x).ToList();
            // The cutter crosses at x=40, giving pieces of 40 and 60; the lengths are sorted so
            // output order does not matter and rounded to six places.
            Assert.Equal(new[] { 40.0, 60.0 }, lengths.Select(x => System.Math.Round(x, 6)));
        }

        [Fact]
        public void MergeThenExplode_JoinsTwoPolygonsAndSplitsThemBack()
        {
            // Two disjoint squares merge into one polygon with two rings, and exploding that
            // graphic gives two graphics back.
            var merged = new MergeTask().Merge(new List<Graphic> { Square(0, 0, 10), Square(20, 0, 10) }, new[] { MapDrawMode.All });
            var multi = merged.SelectMany(u => u.Output).Single();
            Assert.Equal(2, ((Polygon)multi.Geometry).Rings.Count);

            var exploded = new ExplodeTask().Explode(new List<Graphic> { multi });

            Assert.Equal(2, exploded.SelectMany(u => u.Output).Count());
        }

        [Fact]
        public void Generalize_PullsTheVerticesInTheAreaToOnePoint()
        {
            var line = Line(0, 0, 10, 0, 11, 1, 20, 0);

            // The envelope holds (10, 0) and (11, 1), which are replaced by their midpoint (10.5,
            // 0.5), so four vertices become three.
            new GeneralizeAreaTask().Generalize(new List<Graphic> { line }, new Envelope(9, -2, 12, 2));

            var path = ((Polyline)line.Geometry).Paths[0];
            Assert.Equal(3, path.Count);
            Assert.Equal(10.5, path[1].X, 6);
        }

        [Fact]
        public void Generalize_MovesOnlyWhatLiesInTheAreaOfThisCall()
        {
            var task = new GeneralizeAreaTask();
            task.Generalize(new List<Graphic> { Line(0, 0, 10, 0, 11, 1, 20, 0) }, new Envelope(9, -2, 12, 2));
            var line = Line(30, 0, 40, 0, 41, 1, 50, 0);
            var outside = new Graphic() { Geometry = new MapPoint(60, 60) };

            // The task is reused: this call must act only on its own envelope, pulling (40, 0) and
            // (41, 1) to x=40.5, and leave the point at (60, 60) outside that area untouched.
            task.Generalize(new List<Graphic> { line, outside }, new Envelope(39, -2, 42, 2));

            Assert.Equal(40.5, ((Polyline)line.Geometry).Paths[0][1].X, 6);
            Assert.Equal(60, ((MapPoint)outside.Geometry).X);
        }

        [Fact]
        public void Snap_MovesAVertexOntoTheNearReferenceVertex()
        {
            var edited = Line(0, 0, 9.7, 0.2);
            var reference = Line(10, 0, 10, 10);

            // With 1 as the distance argument, the end at (9.7, 0.2) is about 0.36 from the
            // reference vertex (10, 0), so it is moved onto that vertex.
            new SnapTask().Snap(new List<Graphic> { edited }, 1, new List<Graphic> { reference }, false);

            var end = ((Polyline)edited.Geometry).Paths[0][1];
            Assert.Equal(10, end.X, 6);
            Assert.Equal(0, end.Y, 6);
        }

        [Fact]
        public void Topology_FindsTheCrossingOfASelfCrossingPolygon()
        {
            var bowtie = new Polygon();
            // The ring visits (0, 0), (10, 10), (10, 0) and (0, 10), so its edges cross at (5, 5),
            // which must appear among the reported error points.
            bowtie.Rings.Add(Geo.Points(0, 0, 10, 10, 10, 0, 0, 10, 0, 0));

            IList<MapPoint> errors;
            string message;
            bool valid = GeometryValidator.CheckTopology(bowtie, out errors, out message);

            Assert.False(valid);
            Assert.False(string.IsNullOrEmpty(message));
            Assert.Contains(errors, p => System.Math.Abs(p.X - 5) < 1e-6 && System.Math.Abs(p.Y - 5) < 1e-6);
            // A plain square passes the same check.
            Assert.True(GeometryValidator.CheckTopology(Square(0, 0, 10).Geometry, out errors, out message));
        }
    }
}
