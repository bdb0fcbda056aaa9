/*
 * Drives RuianDataManager searches against LocalHttpServer replaying recorded pages. Search points
 * the query settings at the server and allows only GET. It builds the manager on a UiThread so its
 * asynchronous calls complete there, then blocks until a result callback fires. Each test checks
 * the requests sent and the parsed area or parcel data, including a failed request and a mask too
 * short to send.
 */
using System;
using System.Linq;
using System.Threading;
using Solvelin.Ruian.Model;
using Solvelin.Ruian.Query;
using Xunit;

namespace Mapomat.Tests.Ruian
{
    // QuerySettings points at the local server, so the tests in this class run one after another.
    [Collection("Ruian")]
    public class RuianTests
    {
        private static void Search(LocalHttpServer srv, Action<RuianDataManager> search, Action<KatastrData> areas, Action<ParcelaData> parcels)
        {
            QuerySettings.UrlRuian = srv.BaseUrl + "vdp/ruian";
            // Any other method gets 404, so a passing test also shows the manager searches with
            // GET.
            srv.OnlyMethod = "GET";
            var done = new ManualResetEventSlim();
            using (var ui = new UiThread())
            {
                // Both callbacks signal done, so the wait ends after whichever result the search
                // reports.
                var manager = new RuianDataManager(d => { areas(d); done.Set(); }, d => { parcels(d); done.Set(); });
                ui.Run(() => search(manager));
                // Ten seconds bounds the wait; a search that never calls back fails here instead
                // of hanging.
                Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
            }
        }

        [Fact]
        public void AreaSearch_ByName_GivesTwoAreasWithTheirMunicipalitiesPointsAndPaging()
        {
            // The search reply is keyed by path only, so it is served whatever query the manager
            // builds; the detail replies are keyed by area code.
            using (var srv = new LocalHttpServer()
                .Reply("/vdp/ruian/katastralniuzemi/vyhledej", LocalHttpServer.Fixture("ruian_katastry.xhtml"))
                .Reply("/vdp/ruian/katastralniuzemi/727181", LocalHttpServer.Fixture("ruian_katastr_detail.xhtml"))
                .Reply("/vdp/ruian/katastralniuzemi/612006", LocalHttpServer.Fixture("ruian_katastr_detail.xhtml")))
            {
                KatastrData data = null;
                Search(srv, m => m.FindKatastr("Nové Vinohrady"), d => data = d, null);

                // The name goes out percent-encoded as UTF-8: é becomes %C3%A9 and the space
                // becomes %20.
                Assert.Contains("ku.nazev=Nov%C3%A9%20Vinohrady&", srv.Requests[0]);
                Assert.Equal(new[] { "Vinohrady", "Vinohrady u Brna" }, data.Katastry.Select(k => k.Nazev));
                Assert.Equal(582786, data.Katastry[1].Obec.Kod);
                Assert.Equal("Praha", data.Katastry[0].Obec.Nazev);
                Assert.Equal("POINT (-741818.25 -1044492.5)", data.Katastry[0].DefinicniBod.ToWKT());
                Assert.Equal(2, data.PageInfo.TotalItems);
                Assert.Equal(1, data.PageInfo.LastPage);
            }
        }

        [Fact]
        public void ParcelSearch_GivesTheParcelWithItsDetail()
        {
            using (var srv = new LocalHttpServer()
                .Reply("/vdp/ruian/parcely/vyhledej", LocalHttpServer.Fixture("ruian_parcely.xhtml"))
                .Reply("/vdp/ruian/parcely/2287543101", LocalHttpServer.Fixture("ruian_parcela_detail.xhtml")))
            {
                ParcelaData data = null;
                // The arguments fill ku.kod, pa.druhCislovaniPa, pa.kmCis and pa.podCis in that
                // order, as the query string below shows.
                Search(srv, m => m.FindParcela(727181, 2, 123, 4), null, d => data = d);

                Assert.Contains("ku.kod=727181&pa.druhCislovaniPa=2&pa.kmCis=123&pa.podCis=4", srv.Requests[0]);
                var parcel = data.Parcely.Single();
                Assert.Equal(2287543101, parcel.KnId);
                Assert.Equal(123, parcel.Cislo);
                Assert.Equal(4, parcel.Poddeleni);
                Assert.Equal("zastavěná plocha a nádvoří", parcel.Druh);
                Assert.Equal(350, parcel.Vymera);
                Assert.Equal("Vinohrady", parcel.Ku.Nazev);
                Assert.Equal(-741900, parcel.DefinicniBod.X);
            }
        }

        [Fact]
        public void AreaSearch_FailedRequest_EndsAsNotFound()
        {
            // No replies are registered, so the one search request gets 404.
            using (var srv = new LocalHttpServer())
            {
                KatastrData data = null;
                Search(srv, m => m.FindKatastr("Vinohrady"), d => data = d, null);

                Assert.Single(srv.Requests);
                Assert.Empty(data.Katastry);
                Assert.Equal("Katastry nenalezeny.", data.Message);
            }
        }

        [Fact]
        public void AreaSearch_OneCharacterMask_IsRefusedWithoutAsking()
        {
            using (var srv = new LocalHttpServer())
            {
                KatastrData data = null;
                Search(srv, m => m.FindKatastr("V"), d => data = d, null);

                // A one-letter mask ends with a message and an empty list before any request
                // reaches the server.
                Assert.Empty(srv.Requests);
                Assert.Empty(data.Katastry);
                Assert.Contains("2 znaky", data.Message);
            }
        }
    }
}
