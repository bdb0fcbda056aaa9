using System.Linq;
using System.Xml.Linq;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.General;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.Project.Extensions;
using Solvelin.WebGIS.Kernel.Project.XML;
using Xunit;

namespace Mapomat.Tests.Kernel
{
    // The map resources and the map layers are WPF objects; the pieces that read and write their XML run here.
    public class ProjectXmlTests
    {
        [Fact]
        public void MapDefinitions_ReadWithActiveMapExtentAndGraphics()
        {
            var loader = new MapManagerLoader();
            // Map m1 has one layer reference and neither an extent nor graphics; m2 is active and
            // carries an extent and one point graphic written as ST geometry text.
            loader.Load(XElement.Parse(@"<MapManager Version=""1""><XMapLayers /><Maps>
  <Map ID=""m1"" Name=""Přehled"" Active=""false""><MapLayers><MapLayer XID=""7"" /></MapLayers></Map>
  <Map ID=""m2"" Name=""Detail"" Active=""true"">
    <Extent XMin=""-750000.5"" XMax=""-740000"" YMin=""-1050000"" YMax=""-1040000"" />
    <Graphics><Graphic Geometry=""POINT (-745000 -1045000)"" /></Graphics>
    <MapLayers />
  </Map></Maps></MapManager>"));

            Assert.Equal(new[] { "m1", "m2" }, loader.Maps.Select(m => m.MapID));
            var detail = loader.Maps.Single(m => m.MapIsActive);
            Assert.Equal("Detail", detail.MapName);
            // The extent is read exactly as written, keeping the fractional -750000.5, and the
            // POINT text becomes a MapPoint.
            Assert.Equal(-750000.5, detail.CustomExtent.XMin);
            Assert.Equal(-745000, ((MapPoint)detail.CustomGraphics.Single().Geometry).X);
            // A map without an Extent element gets null rather than an empty envelope.
            Assert.Null(loader.Maps[0].CustomExtent);
            // m1 refers to XID 7, but XMapLayers defines no layer, so the reference is expected to
            // resolve to nothing.
            Assert.Empty(loader.Maps[0].Layers);
        }

        [Fact]
        public void SubLayerMappings_WrittenThenParsed()
        {
            var named = new SubLayer(2, "2", "Parcely", 0, 0) { Metadata = new MetadataUnit("http://localhost/metadata/parcely") };
            named.Copyright.AddValue("ČÚZK");
            named.Copyright.AddValue("Solvelin");
            var plain = new SubLayer(3, "3", null, 0, 0);
            var layers = new XElement("Layers", named.ToXElement(true), plain.ToXElement(true));

            System.Collections.Generic.Dictionary<string, string> names;
            System.Collections.Generic.Dictionary<string, Solvelin.WebGIS.Kernel.Project.Definitions.XCopyright> copyrights;
            System.Collections.Generic.Dictionary<string, Solvelin.WebGIS.Kernel.Project.Definitions.XMetadata> metadata;
            XMLParser.ParseSublayerMappings(layers, out names, out copyrights, out metadata);

            Assert.Equal("Parcely", names.Single(x => x.Key == "2").Value);
            Assert.Equal(new[] { "ČÚZK", "Solvelin" }, copyrights["2"].CopyrightValues);
            Assert.Single(metadata);
            Assert.Null(plain.ToXElement(true));
        }

        [Fact]
        public void Parser_CopyrightSeparatorsLayerListsAndNumbers()
        {
            var resource = XElement.Parse(@"<R><Copyright Value=""A | B"" Separator=""|"" /><VisibleLayers><Layer ID=""1"" /><Layer ID=""4"" /></VisibleLayers><FilteredLayers /></R>");

            // The value "A | B" is split on the given Separator, and each part is trimmed of its
            // spaces.
            Assert.Equal(new[] { "A", "B" }, XMLParser.CreateCopyright(resource).Values);
            // A list element with children gives their IDs, an empty element gives an empty list
            // and a missing one gives null, so callers can tell absent from empty.
            Assert.Equal(new[] { "1", "4" }, XMLParser.CreateLayerList(resource, "VisibleLayers"));
            Assert.Empty(XMLParser.CreateLayerList(resource, "FilteredLayers"));
            Assert.Null(XMLParser.CreateLayerList(resource, "Missing"));
            Assert.Equal(0.25, XMLParser.ParseDouble("0.25"));
            // The resource has no metadata element, so the result is null.
            Assert.Null(XMLParser.CreateMetadata(resource));
        }
    }
}
