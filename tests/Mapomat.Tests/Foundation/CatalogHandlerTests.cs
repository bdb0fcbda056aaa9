/*
 * Drives the ArcGIS REST catalogue walk against a local HTTP server that answers fixed JSON for
 * the root, one folder and three services. Walk subscribes to LoadCompleted before starting Query
 * on a UiThread, then blocks on an event, so the result is read only after the handler reports
 * completion. The parallel and the serial handler must yield the same catalogue, checked by
 * AssertCatalog. Further cases cover roots with nothing usable in them and how a partial address
 * is completed.
 */
using System;
using System.Linq;
using System.Threading;
using Solvelin.ArcGISRestExplorer.RestDef;
using Solvelin.ArcGISRestExplorer.RestDef.ServiceInfos;
using Solvelin.ArcGISRestExplorer.RestSupport;
using Xunit;

namespace Mapomat.Tests.Foundation
{
    public class CatalogHandlerTests
    {
        private static LocalHttpServer ServeCatalog()
        {
            // Five replies make up the tree AssertCatalog expects: the root, the Katastr folder
            // and one reply per service, each keyed by path plus the "?f=json" query.
            return new LocalHttpServer()
                .Reply("/arcgis/rest/services/?f=json", LocalHttpServer.Fixture("ags_root.json"))
                .Reply("/arcgis/rest/services/Katastr?f=json", LocalHttpServer.Fixture("ags_folder.json"))
                .Reply("/arcgis/rest/services/Zakladni/MapServer?f=json", LocalHttpServer.Fixture("ags_mapserver.json"))
                .Reply("/arcgis/rest/services/Katastr/Parcely/MapServer?f=json", LocalHttpServer.Fixture("ags_tiled.json"))
                .Reply("/arcgis/rest/services/Orto/ImageServer?f=json", LocalHttpServer.Fixture("ags_imageserver.json"));
        }

        private static CatalogLoadedEventArgs Walk(CatalogHandlerBase handler)
        {
            CatalogLoadedEventArgs loaded = null;
            var done = new ManualResetEventSlim();
            // The handler is subscribed before Query starts so that an early completion cannot be
            // missed, and the event records the arguments before releasing the waiting test
            // thread.
            handler.LoadCompleted += (s, e) => { loaded = e; done.Set(); };
            using (var ui = new UiThread())
            {
                ui.Run(handler.Query);
                // The wait sits inside the using block, so the UiThread is disposed only after
                // completion or after the 20-second limit.
                Assert.True(done.Wait(TimeSpan.FromSeconds(20)), "the catalogue walk did not complete");
            }
            return loaded;
        }

        private static void AssertCatalog(CatalogInfo cat)
        {
            Assert.Equal("10.51", cat.CurrentVersion);
            Assert.Equal(new[] { "Katastr" }, cat.Folders.Select(x => x.Name));
            // Three services in total, one of them named with its folder; QueryCompleted on each
            // shows that every service's own JSON was fetched, not just the listings.
            Assert.Equal(3, cat.Services.Count);
            Assert.All(cat.Services, s => Assert.True(s.QueryCompleted));

            var dyn = (MapServerServiceInfo)cat.Services.Single(x => x.Name == "Zakladni");
            // The two MapServer services differ only in their fixture replies, so AGSd here and
            // AGSt below must come from the reply content.
            Assert.Equal(ResLayerType.AGSd, dyn.LayerType);
            Assert.Equal("Základní mapa", dyn.MapName);
            Assert.Equal(new[] { "Silnice", "Obce" }, dyn.Layers.Select(x => x.Name));

            var tiled = (MapServerServiceInfo)cat.Services.Single(x => x.Name == "Katastr/Parcely");
            Assert.Equal(ResLayerType.AGSt, tiled.LayerType);
            Assert.True(tiled.IsTiled);
            // The URL joins the base with the folder-qualified name, so it ends in
            // Katastr/Parcely/MapServer.
            Assert.EndsWith("/arcgis/rest/services/Katastr/Parcely/MapServer", tiled.Url);

            var img = cat.Services.Single(x => x.Name == "Orto");
            Assert.Equal(ServiceType.ImageServer, img.Type);
        }

        [Fact]
        public void Paralel_WalksRootFolderAndServices()
        {
            using (var srv = ServeCatalog())
            {
                var res = Walk(new CatalogHandlerParalel(srv.BaseUrl.Replace("http://", "") + "arcgis/rest/services"));

                Assert.Equal(CatalogLoadingMode.Paralel, res.LoadingMode);
                AssertCatalog(res.Catalog);
            }
        }

        [Fact]
        public void Serial_WalksRootFolderAndServices()
        {
            using (var srv = ServeCatalog())
            {
                // The serial handler gets only the "arcgis" prefix and must complete the
                // rest/services path itself.
                var res = Walk(new CatalogHandlerSerial(srv.BaseUrl + "arcgis"));

                Assert.Equal(CatalogLoadingMode.Serial, res.LoadingMode);
                AssertCatalog(res.Catalog);
            }
        }

        /// <summary>
        /// A valid but empty root, an error object and an HTML page must each still raise
        /// LoadCompleted, with empty folder and service lists.
        /// </summary>
        [Theory]
        [InlineData("{\"currentVersion\":10.1,\"folders\":[],\"services\":[]}")]
        [InlineData("{\"error\":{\"code\":499,\"message\":\"Token Required\"}}")]
        [InlineData("<html><body>Chyba serveru</body></html>")]
        public void Paralel_ServerWithoutServicesCompletesWithAnEmptyList(string root)
        {
            using (var srv = new LocalHttpServer().Reply("/arcgis/rest/services/?f=json", root))
            {
                var res = Walk(new CatalogHandlerParalel(srv.BaseUrl + "arcgis"));

                Assert.Empty(res.Catalog.Folders);
                Assert.Empty(res.Catalog.Services);
            }
        }

        [Theory]
        [InlineData("{\"folders\":[],\"services\":[{\"name\":\"Zakladni\",\"type\":\"MapServer\"}]}", 1)]
        [InlineData("{\"folders\":[],\"services\":[]}", 0)]
        public void Serial_RootWithoutFoldersCompletesWithItsServices(string root, int services)
        {
            // The theory's root is registered for the same path after ServeCatalog's; the expected
            // counts rely on it being the one served while the Zakladni fixture stays available.
            using (var srv = ServeCatalog().Reply("/arcgis/rest/services/?f=json", root))
            {
                var res = Walk(new CatalogHandlerSerial(srv.BaseUrl + "arcgis"));

                // Only services whose own query completed are counted, so the first row requires
                // Zakladni to be fetched even though there is no folder to walk.
                Assert.Equal(services, res.Catalog.Services.Count(s => s.QueryCompleted));
            }
        }

        [Theory]
        [InlineData("gis.example.cz", "http://gis.example.cz/arcgis/rest/services/")]
        [InlineData("https://gis.example.cz/arcgis/rest", "https://gis.example.cz/arcgis/rest/services/")]
        [InlineData("http://gis.example.cz/arcgis/rest/services", "http://gis.example.cz/arcgis/rest/services/")]
        public void CompleteUrl_AddsSchemeAndTheRestServicesPath(string input, string expected)
        {
            Assert.Equal(expected, UrlHandler.CompleteUrl(input));
        }
    }
}
