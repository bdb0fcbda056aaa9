/*
 * Checks the map server manager's token lookup over a JSON server list, and a spatial catalog
 * record's formatted output.
 */
using System.Collections.Generic;
using System.Reflection;
using Solvelin.WebGIS.MapServer;
using Solvelin.WebGIS.MapServer.WebIO;
using Solvelin.WebGIS.SpatialCatalog.Models;
using Xunit;

namespace Mapomat.Tests.Services
{
    public class MapServerAndCatalogTests
    {
        // The reply of GetConfig arrives over WCF on the WPF dispatcher; here it is handed to the manager's completion directly.
        private static MapServerManager ManagerWithConfig(string json)
        {
            var manager = new MapServerManager();
            // The completion is private, so it is found by name; renaming it breaks this helper at
            // run time rather than at compile time.
            typeof(MapServerManager).GetMethod("GetConfigCompleted", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(manager, new object[] { new WebMapServerOutputArgs() { Data = json } });
            return manager;
        }

        [Fact]
        public void ServerList_GivesTheTokenOfAServiceUnderAFolderOnly()
        {
            var manager = ManagerWithConfig(@"[
                {""ServerId"":3,""Url"":""https://localhost/arcgis/rest/services/"",""Token"":""T3"",""SecToken"":""S3"",""Expiration"":60,""Folders"":[{""Url"":""Katastr/""}]},
                {""ServerId"":4,""Url"":""https://localhost/other/"",""Token"":""T4"",""SecToken"":"""",""Expiration"":60,""Folders"":[]}]");

            string token;
            int serverId;
            // The host is written in capitals yet matches server 3, and the path lies under its
            // Katastr/ folder, so that server's token is given.
            manager.GetMapServiceToken("https://LOCALHOST/arcgis/rest/services/Katastr/Parcely/MapServer", out token, out serverId);
            Assert.Equal("T3", token);
            Assert.Equal(3, serverId);

            // Same server, but Verejne is not one of its folders, so there is no token and the id
            // is -1.
            manager.GetMapServiceToken("https://localhost/arcgis/rest/services/Verejne/MapServer", out token, out serverId);
            Assert.Null(token);
            Assert.Equal(-1, serverId);
        }

        [Fact]
        public void CatalogRecord_UsesTheLayerOutputFormatOrTheDefault()
        {
            var layer = new LayerOutput(new Solvelin.WebGIS.SpatialCatalog.WebIO.Definitions.LayerOutput("parcely")
            {
                Records = new List<Solvelin.WebGIS.SpatialCatalog.WebIO.Definitions.Record>
                {
                    new Solvelin.WebGIS.SpatialCatalog.WebIO.Definitions.Record() { Values = new List<string> { "123/4", "Praha", "Vinohrady" } },
                }
            });
            var record = layer.Records[0];

            // Default format: the first value, then the rest in brackets separated by a semicolon.
            Assert.Equal("123/4 [Praha; Vinohrady]", record.Output);
            record.OutputFormat = "{1}, {2}: {0}";
            Assert.Equal("Praha, Vinohrady: 123/4", record.Output);
            // {5} points past the three values, and the record falls back to the default text
            // instead of failing.
            record.OutputFormat = "{5}";
            Assert.Equal("123/4 [Praha; Vinohrady]", record.Output);
        }
    }
}
