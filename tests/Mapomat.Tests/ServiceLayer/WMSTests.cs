/*
 * Checks WMS capabilities parsing on a fixture document and the capabilities request that
 * WMSServices sends.
 */
using System;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Solvelin.WebGIS.ServiceLayer;
using Solvelin.WebGIS.ServiceLayer.WMS;
using Xunit;

namespace Mapomat.Tests.ServiceLayer
{
    public class WMSTests
    {
        // WMSLayerInit takes the layer's nested init delegate, whose layer type needs WPF: the
        // parsers the layer hands it are tested on the capabilities document directly.
        [Fact]
        public void Capabilities_GiveVersionLayersSpatialReferenceExtentAndFormats()
        {
            // The fixture is read from the Fixtures folder beside the test binaries.
            var doc = XDocument.Parse(LocalHttpServer.Fixture("wms_capabilities.xml"));

            LayerInfo[] layers = WMSCapabilities.ParseLayers(doc);
            int? wkid = WMSCapabilities.ParseSpatialReference(doc);
            // The extent depends on the code passed in: 5514 gives the projected box, while 4326
            // gives one whose XMin is 12.
            var extent = WMSCapabilities.ParseFullExtent(doc, wkid);

            Assert.Equal("1.1.1", WMSCapabilities.ParseVersion(doc));
            Assert.Equal(new[] { "parcely", "budovy" }, layers.Select(x => x.InternalID));
            Assert.Equal(new[] { "Parcely", "Budovy" }, layers.Select(x => x.Alias));
            // IDs follow document order, starting at 0.
            Assert.Equal(new[] { 0, 1 }, layers.Select(x => x.ID));
            Assert.Equal(5514, wkid);
            Assert.Equal(-905000, extent.XMin);
            Assert.Equal(-935000, extent.YMax);
            Assert.Equal(12.0, WMSCapabilities.ParseFullExtent(doc, 4326).XMin);
            Assert.Equal(new[] { "image/jpeg", "image/png", "image/gif" }, WMSCapabilities.ParseImageFormats(doc));
        }

        [Fact]
        public void Services_AskForTheCapabilitiesInVersion111()
        {
            // Replies by path only, so any query string on /wms is answered.
            using (var srv = new LocalHttpServer().Reply("/wms", "<WMT_MS_Capabilities version=\"1.1.1\" />"))
            using (var ui = new UiThread())
            {
                var done = new ManualResetEventSlim();
                var services = new WMSServices(srv.BaseUrl + "wms");
                services.OnExecuteCompleted += (s, e) => done.Set();

                // Execute runs on the UiThread so the asynchronous completion has a context to
                // post to.
                ui.Run(() => services.Execute(0));

                Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
                Assert.Equal("/wms?service=WMS&request=GetCapabilities&Version=1.1.1", srv.Requests.Single());
            }
        }
    }
}
