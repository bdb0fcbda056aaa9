/*
 * Round-trips layers through the shapefile writer and reader, then checks two georeferencing
 * helpers. The shapefile tests build a layer with WebShapefileFactory and let WebShpManager write
 * its files into a ShapeFileData keyed by file name. They then read the .shp and .dbf bytes back
 * with ShapeFile, either from memory or after packing them into a zip archive on disk. The last
 * two tests parse and print a world file, and map a point through an affine definition given by
 * three point pairs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.GeoRef;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;
using Solvelin.WebGIS.Kernel.ShpEditor.Export;
using Solvelin.WebGIS.Kernel.ShpEditor.Export.Data;
using Solvelin.WebGIS.Kernel.ShpEditor.Import;
using Solvelin.WebGIS.Kernel.Support;
using Xunit;

namespace Mapomat.Tests.Kernel
{
    public class ShapefileTests
    {

        private static XColumnCollection Columns()
        {
            var columns = new XColumnCollection();
            columns.AddColumn("NAZEV", DataAdapter.DataValueType.String, true, 30, 0);
            columns.AddColumn("PLOCHA", DataAdapter.DataValueType.Number, true, 12, 2);
            return columns;
        }

        private static Graphic Feature(Geometry geometry, string name, double area)
        {
            var graphic = new Graphic() { Geometry = geometry };
            graphic.Attributes["NAZEV"] = name;
            graphic.Attributes["PLOCHA"] = area;
            return graphic;
        }

        /// <summary>
        /// One polygon feature: a 10 × 10 square with a 2 × 2 PolygonHole, and a name with Czech
        /// diacritics whose text must survive the .dbf.
        /// </summary>
        private static WebShapeFile PolygonLayer()
        {
            var polygon = new Polygon();
            polygon.Rings.Add(Geo.Points(0, 0, 0, 10, 10, 10, 10, 0, 0, 0));
            polygon.Rings.Add(new PolygonHole(Geo.Points(2, 2, 4, 2, 4, 4, 2, 4, 2, 2)));
            return new WebShapefileFactory().CreateWebSHP("parcely.shp", Columns(), new List<Graphic> { Feature(polygon, "Žluťoučký kůň", 96.5) });
        }

        [Fact]
        public void PolygonWithHole_WrittenAndReadBack()
        {
            var data = new ShapeFileData();
            string err;
            new WebShpManager().WriteSHP(PolygonLayer(), data, out err);
            Assert.Equal(string.Empty, err);

            var shp = new ShapeFile();
            // Read takes the layer name without extension and the .shp and .dbf streams.
            shp.Read("parcely", new MemoryStream(data["parcely.shp"]), new MemoryStream(data["parcely.dbf"]));

            var feature = shp.Features.Single();
            // 96 is the outer 10 × 10 = 100 less the 2 × 2 = 4 hole, checked to 6 decimal places.
            Assert.Equal(96, feature.Geometry.Area, 6);
            Assert.Equal("Žluťoučký kůň", feature.Attributes["NAZEV"]);
            Assert.Equal(96.5, System.Convert.ToDouble(feature.Attributes["PLOCHA"]));
            Assert.Contains("Krovak", Encoding.ASCII.GetString(data["parcely.prj"]));
        }

        [Fact]
        public void WholeNumber_WithASignAndSpacesKeepsItsValue()
        {
            var columns = new XColumnCollection();
            columns.AddColumn("KOD", DataAdapter.DataValueType.Number, true, 10, 0);
            var point = new Graphic() { Geometry = new MapPoint(1, 2) };
            // A string with a minus sign and spaces around it, written to a number field with 0
            // decimals; it must read back as -42.
            point.Attributes["KOD"] = " -42 ";
            var data = new ShapeFileData();
            string err;
            new WebShpManager().WriteSHP(new WebShapefileFactory().CreateWebSHP("kody.shp", columns, new List<Graphic> { point }), data, out err);

            var shp = new ShapeFile();
            shp.Read("kody", new MemoryStream(data["kody.shp"]), new MemoryStream(data["kody.dbf"]));
            Assert.Equal(-42, System.Convert.ToDouble(shp.Features.Single().Attributes["KOD"]));
        }

        [Fact]
        public void PointLayer_ReadBackFromAZipArchive()
        {
            var points = new WebShapefileFactory().CreateWebSHP("body.shp", Columns(), new List<Graphic>
            {
                Feature(new MapPoint(1, 2), "A", 1),
                Feature(new MapPoint(3, 4), "B", 2),
            });
            var data = new ShapeFileData();
            string err;
            new WebShpManager().WriteSHP(points, data, out err);
            // A random temp name keeps runs apart; the file is deleted as soon as its entries are
            // read.
            string zipName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".zip");
            using (var zip = System.IO.Compression.ZipFile.Open(zipName, System.IO.Compression.ZipArchiveMode.Create))
            {
                foreach (var file in data)
                    using (var entry = zip.CreateEntry("vrstvy/" + file.Key).Open())
                        entry.Write(file.Value, 0, file.Value.Length);
            }

            // Entries are asked for by folder path and layer name without extension; the count
            // check expects four of them.
            var content = ZipReader.ReadZipContent(zipName, new List<string> { "vrstvy/body" });
            // The bytes are already in content, so the archive can go before ReadZip parses them.
            File.Delete(zipName);
            var shp = new ShapeFile();
            shp.ReadZip("body.shp", zipName, content.Single(f => f.Extension == ".shp").Content, content.Single(f => f.Extension == ".dbf").Content);

            Assert.Equal(4, content.Count);
            Assert.Equal(new[] { "A", "B" }, shp.Features.Select(f => (string)f.Attributes["NAZEV"]));
            Assert.Equal(3, shp.Features[1].Geometry.Coordinate.X);
        }

        [Fact]
        public void WorldFile_ParsedAndWrittenBack()
        {
            // Six lines: cell width, two rotation terms, negative cell height, then X and Y of the
            // upper-left reference.
            string text = "0.5\n0\n0\n-0.5\n-741000.25\n-1045000.25\n";

            var world = new WorldFile(Encoding.ASCII.GetBytes(text));

            Assert.Equal(0.5, world.CellWidth);
            Assert.Equal(-741000.25, world.TopLeftX);
            Assert.Equal(text.Replace("\n", "\r\n"), world.ToString());
            Assert.Equal(".jgw", WorldFile.GetExtension("jpg"));
        }

        [Fact]
        public void GeoRefDef_ConvertsPointsByTheAffineTransformOfThreePairs()
        {
            // x' = 2x + y + 10, y' = -x + 3y - 5
            var def = new GeoRefDef()
            {
                FromPoint0 = new MapPoint(0, 0), ToPoint0 = new MapPoint(10, -5),
                FromPoint1 = new MapPoint(1, 0), ToPoint1 = new MapPoint(12, -6),
                FromPoint2 = new MapPoint(0, 1), ToPoint2 = new MapPoint(11, -2),
            };

            // For (5, 7): x' = 2·5 + 7 + 10 = 27 and y' = -5 + 3·7 - 5 = 11. The from-points are
            // the origin and the two unit points, so the to-points give the shift and both columns
            // directly.
            var result = def.ConvertPoints(new List<MapPoint> { new MapPoint(5, 7) }).Single();

            Assert.Equal(27, result.X, 6);
            Assert.Equal(11, result.Y, 6);
        }
    }
}
