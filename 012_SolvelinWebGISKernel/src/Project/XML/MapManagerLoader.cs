using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;

namespace Solvelin.WebGIS.Kernel.Project.XML
{
    /// <summary>
    /// MapManagerLoader slouží k načítání definic map a jejich vrstev z XDoc
    /// </summary>
    public class MapManagerLoader
    {
        #region Properties
        /// <summary>
        /// Definice map
        /// </summary>
        internal List<MapDef> Maps { get; private set; }
        #endregion


        #region Dílčí Loadery - jsou potřeba i pro serializery (jde o jejich rozdělení)

        /// <summary>
        /// Layer resource elements keyed by XID; only positive XIDs are stored and the first
        /// element with a given XID wins. Unlike Maps, this index is not cleared when Load runs
        /// again.
        /// </summary>
        Dictionary<int, XElement> _Content = new Dictionary<int, XElement>();

        #endregion

        #region Konstruktor, inicializace

        public MapManagerLoader()
        {
            
        }
        #endregion

        /// <summary>
        /// Source must be non-null and carry a Version attribute, otherwise reading Value on the
        /// null attribute throws. XMapLayers has to be indexed before Maps are read, because
        /// CreateMapDefinition only finds layers already in _Content.
        /// </summary>
        internal void Load(XElement Source)
        {
            Maps = new List<MapDef>();

            //Načtení verze aplikace projektu
            string strVersion = Source.Attribute("Version").Value;
            double version = XMLParser.ParseDouble(strVersion);

            XElement xmaps = Source.Element("XMapLayers");
             //Načtení tematických zdrojů
            if (xmaps != null)
            {
                foreach (XElement xmap in xmaps.Elements())
                {
                    AddXLayer(xmap);
                }
            }

            //Načtení definic map
            XElement xMaps = Source.Element("Maps");

            if (xMaps != null)
            {
                foreach (XElement xMap in xMaps.Elements())
                {
                    CreateMapDefinition(xMap);
                }
            }
           
           

        

        }




        private void CreateMapDefinition(XElement XMap)
        {
            MapDef map = new MapDef();

            map.MapID = XMap.Attribute("ID").Value;
            map.MapName = XMap.Attribute("Name").Value;
            // Only the exact text "true" counts, so "True" or "1" gives false; the same comparison
            // is used for the other boolean attributes below.
            map.MapIsActive = XMap.Attribute("Active").Value == "true" ? true : false;

            map.CustomExtent = XMLParser.ParseExtent(XMap.Element("Extent"));
            map.CustomGraphics = XMLParser.ParseGraphics(XMap.Element("Graphics"));

            int xID = 0;
            // The map element must have a MapLayers child and every entry needs an XID attribute.
            // TryParse always assigns xID, setting it to 0 when the text is not a number; since
            // AddXLayer never stores 0, such entries are skipped, as are those whose XID has no
            // resource.
            foreach (XElement xLayer in XMap.Element("MapLayers").Elements())
            {

                int.TryParse(xLayer.Attribute("XID").Value, out xID);

                if (this._Content.ContainsKey(xID))
                {
                    //LayerProxy
                    var xMapLayerResource = _Content[xID];
                    // The factory chooses the proxy type from the resource element; a null result
                    // drops the entry.
                    var layerProxy = MapLayerProxyFactory.CreateLayerProxy(xMapLayerResource);

                    if (layerProxy != null)
                    {
                        layerProxy.LayerName = xLayer.Attribute("Name").Value;
                        layerProxy.DefaultVisibility = xLayer.Attribute("Visibility").Value == "true" ? true : false;
                        layerProxy.Opacity = XMLParser.ParseDouble(xLayer.Attribute("Opacity").Value);
                        
                        layerProxy.Copyright = XMLParser.CreateCopyright(xMapLayerResource);
                        layerProxy.Metadata = XMLParser.CreateMetadata(xMapLayerResource);

                        if (layerProxy is ServiceLayerProxy)
                        {
                            ServiceLayerProxy slProxy = (ServiceLayerProxy)layerProxy;

                            XAttribute xAttrib = xMapLayerResource.Attribute("UseProxyUrl");

                            // An explicit UseProxyUrl on the resource decides; without it, IMS,
                            // WMS and Mar proxies default to true and other service proxies are
                            // left as they are.
                            if(xAttrib != null)
                            {
                                slProxy.SetUseProxyURL(xAttrib.Value == "true" ? true : false);
                            }
                            else if (slProxy is IMSMapServiceLayerProxy || slProxy is WMSMapServiceLayerProxy || slProxy is MarMapServiceLayerProxy)
                            {
                                slProxy.SetUseProxyURL(true);
                            }

                            if (layerProxy is StructuredLayerProxy)
                            {
                                StructuredLayerProxy strLayerProxy = (StructuredLayerProxy)layerProxy;

                                CreateSubLayerGeneralMappings(strLayerProxy, xMapLayerResource.Element("Layers"));
                                strLayerProxy.DefaultShowSubLayers = xLayer.Attribute("ShowSubLayers").Value == "true" ? true : false;                                
                                CreateSubLayerNamesMapping(strLayerProxy, xLayer.Element("LayerNameMapping"));

                                strLayerProxy.CustomVisibleSubLayers = XMLParser.CreateLayerList(xLayer, "VisibleLayers");
                                strLayerProxy.CustomFilteredSubLayers = XMLParser.CreateLayerList(xLayer, "FilteredLayers");
                            }
                            else if (layerProxy is ImageServiceLayerProxy)
                            {
                                ImageServiceLayerProxy isLayerProxy = (ImageServiceLayerProxy)layerProxy;

                                isLayerProxy.ProjectDefinedValues = new ImageServiceLayerProjectSettings();
                                XAttribute xAttribute = xLayer.Attribute("RasterFunction");
                                // RasterFunction is optional and becomes an empty string when
                                // absent.
                                isLayerProxy.ProjectDefinedValues.RasterFunction = xAttribute == null ? string.Empty: xAttribute.Value;
                            }
                        }
                        else if (layerProxy is ShapefileLayerProxy)
                        {
                            // Name, visibility and opacity are stored again in
                            // ProjectDefinedValues next to the proxy properties set above, and a
                            // Color attribute is required for shapefile layers.
                            ShapefileLayerProxy sfLayerProxy = (ShapefileLayerProxy)layerProxy;

                            sfLayerProxy.ProjectDefinedValues.LayerName = xLayer.Attribute("Name").Value;
                            sfLayerProxy.ProjectDefinedValues.Visibility = xLayer.Attribute("Visibility").Value == "true" ? true : false;
                            sfLayerProxy.ProjectDefinedValues.Opacity = XMLParser.ParseDouble(xLayer.Attribute("Opacity").Value);
                            sfLayerProxy.ProjectDefinedValues.ColorHex = xLayer.Attribute("Color").Value;
                        }
                        else if (layerProxy is ImageLayerProxy)
                        {
                            ImageLayerProxy sfLayerProxy = (ImageLayerProxy)layerProxy;

                            sfLayerProxy.ProjectDefinedValues.LayerName = xLayer.Attribute("Name").Value;
                            sfLayerProxy.ProjectDefinedValues.Visibility = xLayer.Attribute("Visibility").Value == "true" ? true : false;
                            sfLayerProxy.ProjectDefinedValues.Opacity = XMLParser.ParseDouble(xLayer.Attribute("Opacity").Value);
                        }
                    }

                    if (layerProxy != null)
                    {
                        // Layers keep the order of the MapLayers entries.
                        map.Layers.Add(layerProxy);
                    }
                }
            }

            // A map is added even when none of its layers could be resolved.
            Maps.Add(map);
        }

        /// <summary>
        /// Each Layer element needs ID and Name, and a repeated ID makes Dictionary.Add throw. The
        /// mapping is assigned only when it has entries, so an empty LayerNameMapping leaves the
        /// proxy's current mapping in place.
        /// </summary>
        private void CreateSubLayerNamesMapping(StructuredLayerProxy pSLayerProxy, XElement Source)
        {
            if (Source != null)
            {
                Dictionary<string, string> mapping = new Dictionary<string, string>();

                foreach (XElement xElem in Source.Elements("Layer"))
                {
                    mapping.Add(xElem.Attribute("ID").Value, xElem.Attribute("Name").Value);
                }

                if(mapping.Count > 0)
                {
                    pSLayerProxy.SubLayerNamesMapping = mapping;
                }
            }
        }

        private void CreateSubLayerGeneralMappings(StructuredLayerProxy pSLayerProxy, XElement Source)
        {
            if (Source != null)
            {                
                Dictionary<string, string> subLayerNamesMapping;
                Dictionary<string, Definitions.XCopyright> copyrightsMapping;
                Dictionary<string, Definitions.XMetadata> metadatasMapping;

                XMLParser.ParseSublayerMappings(Source, out subLayerNamesMapping, out copyrightsMapping, out metadatasMapping);

                if(copyrightsMapping.Count > 0)
                {
                    pSLayerProxy.CopyrightMapping = copyrightsMapping;
                }

                if(metadatasMapping.Count > 0)
                {
                    pSLayerProxy.MetadataMapping = metadatasMapping;
                }
            }
        }


        private void AddXLayer(XElement XMapLayer)
        {
            int value = 0;
            
            // Example: XID="5" is stored under 5, a second element with XID="5" is ignored, and
            // XID="0" or "abc" yields 0 and is not stored.
            int.TryParse(XMapLayer.Attribute("XID").Value, out value);
            if(value > 0 && !this._Content.ContainsKey(value))
            {
                _Content.Add(value, XMapLayer);
            }

        }



        internal class MapDef
        {
            public string MapID { get; set; }

            public string MapName { get; set; }

            public bool MapIsActive { get; set; }

            public ESRI.ArcGIS.Client.Geometry.Envelope CustomExtent { get; set; }

            public List<ESRI.ArcGIS.Client.Graphic> CustomGraphics { get; set; }

            /// <summary>
            /// Initialized to an empty list so CreateMapDefinition can add layers without creating
            /// it.
            /// </summary>
            private List<MapLayerProxy> _Layers = new List<MapLayerProxy>();
            public List<MapLayerProxy> Layers { get { return _Layers; } set { _Layers = value; } }
        }
        

    }
}
