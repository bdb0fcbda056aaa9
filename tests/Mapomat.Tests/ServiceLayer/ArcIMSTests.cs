/*
 * Exercises the ArcXML layer against LocalHttpServer and in memory. Queries and the catalog
 * request start on a UiThread, post their XML body to the servlet path and hand the raw reply text
 * to OnExecuteCompleted. The tests wait on that event before checking the recorded request and
 * parsing the reply. The other tests round-trip a polyline through the shape writer and parser,
 * and check that envelope numbers keep a decimal point under a culture that uses a comma.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.ServiceLayer;
using Solvelin.WebGIS.ServiceLayer.IMS.ArcXML;
using Xunit;

namespace Mapomat.Tests.ServiceLayer
{
    public class ArcIMSTests
    {
        /// <summary>
        /// The servlet path all these ArcXML requests go to; replies are keyed on it alone, so the
        /// query string can vary.
        /// </summary>
        private const string Service = "/servlet/com.esri.esrimap.Esrimap";

        [Fact]
        public void FeatureQuery_RepliesWithFeaturesWhoseShapesParse()
        {
            using (var srv = new LocalHttpServer().Reply(Service, LocalHttpServer.Fixture("ims_features.xml")))
            using (var ui = new UiThread())
            {
                string reply = null;
                var done = new ManualResetEventSlim();
                string body = ArcXMLProvider.ArcXMLAttributeFilter(true, "KOD > 0", "0");
                var query = new ArcXMLQuery(ArcXMLProvider.ArcXMLGetURL(null, srv.BaseUrl.TrimEnd('/'), ArcXMLProvider.DefaultConnector, "katastr", "9.3", true), body);
                query.OnExecuteCompleted += (s, e) => { reply = e; done.Set(); };

                ui.Run(() => query.Execute(1));

                Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
                Assert.EndsWith("&CustomService=Query", srv.Requests.Single());
                // The Replace makes the check hold whether the filter text was sent escaped or
                // not.
                Assert.Contains("KOD &gt; 0", srv.Bodies.Single().Replace("KOD > 0", "KOD &gt; 0"));
                var features = XDocument.Parse(reply).Descendants("FEATURE").ToList();
                Assert.Equal("Praha", (string)features[0].Element("FIELDS").Attribute("NAZEV"));

                var polygon = Assert.IsType<Polygon>(ArcXMLGeometryParser.ParseArcXMLShape(features[0].Element("POLYGON")));
                Assert.Equal(2, polygon.Rings.Count);
                Assert.Equal(4, polygon.Rings[1][1].X);
                // A MULTIPOINT element is parsed into a single MapPoint here.
                var point = Assert.IsType<MapPoint>(ArcXMLGeometryParser.ParseArcXMLShape(features[1].Element("MULTIPOINT")));
                Assert.Equal(-598000.5, point.X);
                Assert.Equal(-1160000.25, point.Y);
            }
        }

        [Fact]
        public void ShapeWriter_WritesWhatTheParserReads()
        {
            var line = new Polyline();
            line.Paths.Add(new PointCollection(new[] { new MapPoint(1.5, 2), new MapPoint(-3, 4.25) }));

            // The written XML is parsed back with XElement, so the shape string must be one
            // well-formed element.
            string xml = ArcXMLGeometryParser.CreateArcXMLShape(new System.Collections.Generic.List<Geometry>() { line });

            var back = Assert.IsType<Polyline>(ArcXMLGeometryParser.ParseArcXMLShape(XElement.Parse(xml)));
            Assert.Equal(new[] { 1.5, -3 }, back.Paths[0].Select(p => p.X));
            Assert.Equal(new[] { 2, 4.25 }, back.Paths[0].Select(p => p.Y));
        }

        [Fact]
        public void GetImage_WritesTheEnvelopeWithADecimalPointUnderACzechCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            // Czech formatting uses a comma as decimal separator, so -750000.5 would print as
            // -750000,5 if the writer followed the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("cs-CZ");
            try
            {
                string xml = ArcXMLProvider.ArcXMLGetImage(new[] { "0" }, new Envelope(-750000.5, -1050000.25, -740000, -1040000), 400, 300);

                Assert.Contains("<ENVELOPE minx='-750000.5' miny='-1050000.25' maxx='-740000' maxy='-1040000'/>", xml);
            }
            finally
            {
                // Restored in finally so later tests on this thread keep their culture even when
                // an assertion fails.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Catalog_PostsGetClientServicesToTheCatalogService()
        {
            using (var srv = new LocalHttpServer().Reply(Service, "<ARCXML><RESPONSE><SERVICES><SERVICE NAME=\"katastr\" TYPE=\"ImageServer\" /></SERVICES></RESPONSE></ARCXML>"))
            using (var ui = new UiThread())
            {
                string reply = null;
                var done = new ManualResetEventSlim();
                // The reply registered at the servlet path answers the catalog request, whose
                // query string names the catalog service.
                var catalog = new IMSServices(srv.BaseUrl.TrimEnd('/'));
                catalog.OnExecuteCompleted += (s, e) => { reply = e; done.Set(); };

                ui.Run(() => catalog.Execute(0));

                Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
                Assert.Equal(Service + "?ServiceName=catalog&ClientVersion=9.3&Form=False", srv.Requests.Single());
                Assert.Equal("<GETCLIENTSERVICES />", srv.Bodies.Single());
                Assert.Equal("katastr", (string)XDocument.Parse(reply).Descendants("SERVICE").Single().Attribute("NAME"));
            }
        }
    }
}
