/*
 * Sends ArcXML attribute queries through IMSQueryUnit to a local HTTP server and checks how a
 * reply, an empty body and an HTTP error end the unit, then follows one result into presented
 * rows, the form view and shapefile columns. RunImsQuery builds the unit with a completion
 * callback, adds the requested number of queries, starts Execute on a UiThread and waits for the
 * callback, so each test sees the unit only after it has finished. Another test writes graphics to
 * a shapefile and reads them back, and the last covers AttributeQueryManager.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.Map.Query;
using Solvelin.WebGIS.Kernel.Query.AttributeQuery;
using Solvelin.WebGIS.Kernel.Query.UC;
using Solvelin.WebGIS.Kernel.ShpEditor.Export;
using Solvelin.WebGIS.Kernel.ShpEditor.Export.Data;
using Solvelin.WebGIS.Kernel.ShpEditor.Import;
using Solvelin.WebGIS.ServiceLayer.IMS.ArcXML;
using Xunit;

namespace Mapomat.Tests.Kernel
{
    public class QueryTests
    {
        /// <summary>
        /// One feature whose two fields use table-qualified names, with a ring over (0, 0), (10, 0)
        /// and (10, 10) that is closed back at the start.
        /// </summary>
        private const string Reply = "<ARCXML version=\"1.1\"><RESPONSE><FEATURES>" +
            "<FEATURE><FIELDS><FIELD name=\"PARCELY.NAZEV\" value=\"Praha\" /><FIELD name=\"PARCELY.KOD\" value=\"554782\" /></FIELDS>" +
            "<POLYGON><RING><POINT x=\"0\" y=\"0\" /><POINT x=\"10\" y=\"0\" /><POINT x=\"10\" y=\"10\" /><POINT x=\"0\" y=\"0\" /></RING></POLYGON></FEATURE>" +
            "</FEATURES></RESPONSE></ARCXML>";

        private static QueryUnitBase RunImsQuery(LocalHttpServer srv, int queries, SubLayer subLayer = null)
        {
            using (var ui = new UiThread())
            {
                QueryUnitBase completed = null;
                var done = new ManualResetEventSlim();
                // The callback stores the unit it reports and releases the wait, so the test can
                // check that this very unit completed.
                var unit = new IMSQueryUnit(subLayer ?? new SubLayer(0, "0", "parcely", 0, 0), srv.BaseUrl + "ims", u => { completed = u; done.Set(); });
                // Each AddQuery adds one request; the unit is expected to report completion once,
                // after every one of them has been answered.
                for (int i = 0; i < queries; i++)
                    unit.AddQuery(ArcXMLProvider.ArcXMLAttributeFilter(true, "KOD > 0", "0"));

                ui.Run(() => unit.Execute());

                // The ten-second limit makes a unit that never calls back fail here instead of
                // hanging the run.
                Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
                Assert.Same(unit, completed);
                return unit;
            }
        }

        [Fact]
        public void ImsQuery_CompletesOnceAllQueriesAnsweredWithShortFieldNames()
        {
            using (var srv = new LocalHttpServer().Reply("/ims", Reply))
            {
                // ArcIMS fields keep the full name as DBName; the results are keyed by the short Name.
                var subLayer = new SubLayer(0, "0", "parcely", 0, 0) { FieldCollection = new SubLayerFieldCollection() };
                subLayer.FieldCollection.Fields.Add(new SubLayerField("NAZEV", "NAZEV", "PARCELY.NAZEV", ESRI.ArcGIS.Client.Field.FieldType.String, 50));
                // KOD is the OID field, and its value is what the presented row's ID is expected
                // to carry.
                subLayer.FieldCollection.Fields.Add(new SubLayerField("KOD", "KOD", "PARCELY.KOD", ESRI.ArcGIS.Client.Field.FieldType.OID, 10));
                var unit = RunImsQuery(srv, 2, subLayer);

                // Two queries give two requests, and one feature per reply adds up to two
                // features.
                Assert.Equal(2, srv.Requests.Count);
                Assert.Equal(2, unit.Features.Count);
                var feature = unit.Features[0];
                Assert.Equal("Praha", feature.Attributes["NAZEV"]);
                Assert.Equal("554782", feature.Attributes["KOD"]);
                // The ring spans x from 0 to 10, so Width is 10 and times 10 gives 100.
                Assert.Equal(100, ((Polygon)feature.Geometry).Extent.Width * 10);
                Assert.Null(unit.ErrMessage);

                var output = new SubLayerQueryOutput(subLayer, unit.Features, null);
                var row = QueryOutputViewHelper.PresentFeatures(output)[0];
                Assert.Equal(554782, row.ID);
                // FormRows is expected to give one row, the NAZEV value, and not to list the OID
                // field.
                Assert.Equal("Praha", QueryOutputViewHelper.FormRows(output, row).Single().Value);
                Assert.NotNull(new Solvelin.WebGIS.Kernel.Query.QueryOutputToShpAdapter().CreateColumnColection(subLayer, output.PresentedFeatures, false).FindColumn("NAZEV"));
            }
        }

        [Fact]
        public void ExportColumns_HoldWholeNumbersBesideDecimalOnes()
        {
            var subLayer = new SubLayer(0, "0", "parcely", 0, 0) { FieldCollection = new SubLayerFieldCollection() };
            subLayer.FieldCollection.Fields.Add(new SubLayerField("VYMERA", "VYMERA", "VYMERA", ESRI.ArcGIS.Client.Field.FieldType.Double, 0));
            subLayer.FieldCollection.Fields.Add(new SubLayerField("DATUM", "DATUM", "DATUM", ESRI.ArcGIS.Client.Field.FieldType.Date, 0));
            // VYMERA mixes whole numbers with 1.5, so one column must hold both kinds; DATUM holds
            // date text with a time.
            var graphics = new[] { 12345d, 1.5, 870d }.Select(v => new Graphic() { Geometry = new MapPoint(v, 1), Attributes = { { "VYMERA", v }, { "DATUM", "18.12.2026 10:30:00" } } }).ToList();
            var output = new SubLayerQueryOutput(subLayer, graphics, null);
            var columns = new Solvelin.WebGIS.Kernel.Query.QueryOutputToShpAdapter().CreateColumnColection(subLayer, QueryOutputViewHelper.PresentFeatures(output), false);
            // The date column is expected to be 8 characters wide, whatever the length of the text
            // it is given.
            Assert.Equal(8, columns.FindColumn("DATUM").MaxLength);

            var data = new ShapeFileData();
            string err;
            // WriteSHP fills ShapeFileData with files by name and leaves err empty on success; the
            // .shp and .dbf with the same base name are then read back.
            new WebShpManager().WriteSHP(new WebShapefileFactory().CreateWebSHP("vymery.shp", columns, graphics), data, out err);
            Assert.Equal(string.Empty, err);
            var shp = new ShapeFile();
            shp.Read("vymery", new MemoryStream(data["vymery.shp"]), new MemoryStream(data["vymery.dbf"]));
            // 12345 and 870 must keep every digit beside 1.5, and the features must come back in
            // their written order.
            Assert.Equal(new[] { 12345, 1.5, 870 }, shp.Features.Select(f => Convert.ToDouble(f.Attributes["VYMERA"])));
        }

        [Fact]
        public void ImsQuery_EmptyReplyEndsWithAMessage()
        {
            using (var srv = new LocalHttpServer().Reply("/ims", ""))
            {
                var unit = RunImsQuery(srv, 1);

                // An empty reply still completes the unit through its callback, with no features
                // and a fixed message.
                Assert.Empty(unit.Features);
                Assert.Equal("Empty output.", unit.ErrMessage);
            }
        }

        [Fact]
        public void ImsQuery_HttpErrorEndsWithAMessage()
        {
            using (var srv = new LocalHttpServer())
            {
                // No reply is registered for /ims, so the request fails and its 404 status must
                // appear in ErrMessage.
                var unit = RunImsQuery(srv, 1);

                Assert.Empty(unit.Features);
                Assert.Contains("404", unit.ErrMessage);
            }
        }

        [Fact]
        public void AttributeQueryManager_KeepsTheAddedQueryAndHandsItToTheQuery()
        {
            var manager = new AttributeQueryManager();
            AttributeQueryUnit performed = null;
            // PerformQuery hands out the unit through OnPerformQuery; capturing it shows that the
            // stored unit keeps the where clause and sub-layer name passed to AddUnit.
            manager.OnPerformQuery += (s, e) => performed = e.QueryUnit;

            manager.AddUnit("Velké parcely", "Katastr", "http://localhost/ims", "parcely", "VYMERA > 1000");
            manager.PerformQuery(manager.QueryUnits.Single());

            Assert.Equal("VYMERA > 1000", performed.WhereClause);
            Assert.Equal("parcely", performed.SubLayerName);
            // Removing the performed unit empties the list, which shows that the event passed the
            // same instance that QueryUnits holds.
            manager.RemoveUnit(performed);
            Assert.Empty(manager.QueryUnits);
        }
    }
}
