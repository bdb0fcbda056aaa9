using Solvelin.WebGIS.Kernel.Map.Layers;
using Solvelin.WebGIS.Kernel.MapResources;
using Solvelin.WebGIS.Kernel.MapResources.MapResource;
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;
using Solvelin.WebGIS.Kernel.Project.Definitions;
using Solvelin.WebGIS.Kernel.Project.XML;
using Solvelin.WebGIS.ServiceLayer.IMS;
using Solvelin.WebGIS.ServiceLayer.Mar;
using Solvelin.WebGIS.ServiceLayer.WMS;
using ESRI.ArcGIS.Client;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Solvelin.WebGIS.Kernel;

namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
    /// <summary>
    /// Tovární metody pro vytvoření proxy vrstev přes různý vstupní kontexty pro odstínění typu MapLayerProxy.
    /// </summary>
    public class MapLayerProxyFactory
    {
        /// <summary>
        /// Vytvoření Proxy vrstvičky z XElement vrstvy, jak byla do XML uložena.
        /// </summary>
        /// <param name="XMapLayer"></param>
        /// <returns></returns>
        public static MapLayerProxy CreateLayerProxy(XElement XMapLayer)
        {
            // The element's tag name selects the layer type; a tag that matches no case leaves
            // proxy null, and null is returned.
            string lType = XMapLayer.Name.ToString();

            MapLayerProxy proxy = null;

            switch (lType)
            {
                case "ArcGISDynamicMapServiceLayer":
                    ArcGISDynamicMapServiceLayer arcGISDynamicMapServiceLayer = new ArcGISDynamicMapServiceLayer();
                    
                    // Each service case attaches the shared static Layer_InitializationFailed
                    // handler before it configures the layer.
                    arcGISDynamicMapServiceLayer.InitializationFailed += new EventHandler<EventArgs>(Layer_InitializationFailed);

                    // Url is required: XElement.Attribute returns null for a missing attribute,
                    // and reading Value then throws NullReferenceException.
                    arcGISDynamicMapServiceLayer.Url = XMapLayer.Attribute("Url").Value;
                    // ImageFormat is required for dynamic layers and is converted from its text
                    // form by XMLParser.ParseImageFormat; unlike the WMS case there is no default.
                    arcGISDynamicMapServiceLayer.ImageFormat = XMLParser.ParseImageFormat(XMapLayer.Attribute("ImageFormat").Value);

                    // Handing over to the Layer overload means a proxy loaded from XML gets the
                    // same proxy type and CheckUrl as one built from a live layer.
                    proxy = CreateLayerProxy(arcGISDynamicMapServiceLayer);
                    break;

                case "ArcGISFeatureServiceLayer":
                    ArcGISFeatureServiceLayer featureService = new ArcGISFeatureServiceLayer();

                    featureService.InitializationFailed += new EventHandler<EventArgs>(Layer_InitializationFailed);

                    // Feature, tiled and image service layers are rebuilt from the Url attribute
                    // alone.
                    featureService.Url = XMapLayer.Attribute("Url").Value;
                    proxy = CreateLayerProxy(featureService);
                    break;

                case "ArcGISTiledMapServiceLayer":
                    ArcGISTiledMapServiceLayer arcGISTiledMapServiceLayer = new ArcGISTiledMapServiceLayer();

                    arcGISTiledMapServiceLayer.InitializationFailed += new EventHandler<EventArgs>(Layer_InitializationFailed);

                    arcGISTiledMapServiceLayer.Url = XMapLayer.Attribute("Url").Value;
                    proxy = CreateLayerProxy(arcGISTiledMapServiceLayer);
                    break;

                case "ArcGISImageServiceLayer":
                    ArcGISImageServiceLayer arcGISImageServiceLayer = new ArcGISImageServiceLayer();

                    arcGISImageServiceLayer.InitializationFailed += new EventHandler<EventArgs>(Layer_InitializationFailed);

                    arcGISImageServiceLayer.Url = XMapLayer.Attribute("Url").Value;
                    proxy = CreateLayerProxy(arcGISImageServiceLayer);
                    break;

                case "IMSMapServiceLayer":
                    IMSMapServiceLayer iMSMapServiceLayer = new IMSMapServiceLayer();

                    iMSMapServiceLayer.InitializationFailed += new EventHandler<EventArgs>(Layer_InitializationFailed);

                    // The IMS element stores the server address under Url, which goes to
                    // ServerUrl; ServiceName and ClientVersion are required as well.
                    iMSMapServiceLayer.ServerUrl = XMapLayer.Attribute("Url").Value;
                    iMSMapServiceLayer.ServiceName = XMapLayer.Attribute("ServiceName").Value;
                    iMSMapServiceLayer.ClientVersion = XMapLayer.Attribute("ClientVersion").Value;
                    proxy = CreateLayerProxy(iMSMapServiceLayer);
                    break;

                case "WMSMapServiceLayer":
                    WMSMapServiceLayer wMSMapServiceLayer = new WMSMapServiceLayer();

                    wMSMapServiceLayer.InitializationFailed += new EventHandler<EventArgs>(Layer_InitializationFailed);

                    wMSMapServiceLayer.Url = XMapLayer.Attribute("Url").Value;
                    // ImageFormat is optional for WMS; an element with only a Url attribute
                    // produces a layer that requests "image/png".
                    var imageFormat = XMapLayer.Attribute("ImageFormat");
                    if (imageFormat == null)
                    {
                        wMSMapServiceLayer.ImageFormat = "image/png";
                    }
                    else
                    {
                        wMSMapServiceLayer.ImageFormat = XMapLayer.Attribute("ImageFormat").Value;
                    }

                    proxy = CreateLayerProxy(wMSMapServiceLayer);
                    break;
                
                case "MarMapServiceLayer":
                    MarMapServiceLayer marMapServiceLayer = new MarMapServiceLayer();
                    
                    marMapServiceLayer.InitializationFailed += new EventHandler<EventArgs>(Layer_InitializationFailed);

                    marMapServiceLayer.Url = XMapLayer.Attribute("Url").Value;
                    // Extended is optional and defaults to false; a present value goes through
                    // Boolean.Parse, which accepts "true" or "False" in any case but throws
                    // FormatException on values such as "1" or "yes".
                    var extended = XMapLayer.Attribute("Extended");
                    if (extended == null)
                    {
                        marMapServiceLayer.Extended = false;
                    }
                    else
                    {
                        marMapServiceLayer.Extended = Boolean.Parse(XMapLayer.Attribute("Extended").Value);
                    }
                    proxy = CreateLayerProxy(marMapServiceLayer);
                    break;

                // Shapefile and image layers bypass the Layer overload: the proxy is built
                // directly around a new layer constructed with null, and only the FileName
                // attribute is kept in ProjectDefinedValues, so PostCreateLayerProxy does not run
                // for them here.
                case "SolvelinShapefileLayer":
                    proxy = new ShapefileLayerProxy(new SolvelinShapefileLayer(null))
                    {
                        ProjectDefinedValues = new ShapeFileLayerProjectSettings()
                        {
                            FileName = XMapLayer.Attribute("FileName").Value
                        }
                    };
                    break;
                case "SolvelinImageLayer":
                    proxy = new ImageLayerProxy(new SolvelinImageLayer(null))
                    {
                        ProjectDefinedValues = new ImageLayerProjectSettings()
                        {
                            FileName = XMapLayer.Attribute("FileName").Value
                        }
                    };
                    break;
            }

            // Null when the element's tag matched no case.
            return proxy;
        }

        /// <summary>
        /// Vytvoření Proxy vrstvičky pro vrstvu, která je obsažena v kolekci reprezentující
        /// Resource připravenou bud z PortalXML nebo pro nová načtení z fyzické / logické
        /// URL adresy.
        /// </summary>
        /// <param name="cResource"></param>
        /// <returns></returns>
        /// <exclude />
        public static MapLayerProxy CreateLayerProxy(BasicMapResource cResource)
        {
            // A null resource yields null rather than an exception.
            if (cResource == null) return null;

            // The resource creates its own layer, so the layer type, and with it the proxy type
            // chosen below, is decided by the resource.
            Layer layer = cResource.CreateLayer();

            // The resource's Name replaces the proxy's default name only when it is not null or
            // empty, as decided in the Layer overload.
            MapLayerProxy proxy = CreateLayerProxy(layer, cResource.Name);
            proxy.ExcludeFromProject = cResource.ExcludeFromProject;

            // A structured resource is expected to yield a StructuredLayerProxy; the cast below
            // throws InvalidCastException if it does not.
            if (cResource is IStructuredMapResource)
            {
                //spojit data z ResourceViewModel s customizací toho co má být zobrazvaný / flitrován - proxy vrstva se řídí svými vlastnostmi.
                IStructuredMapResource cStructResource = (IStructuredMapResource)cResource;
                StructuredLayerProxy sprx = (StructuredLayerProxy)proxy;

                sprx.CustomVisibleSubLayers = cStructResource.VisibleLayers;
                sprx.CustomFilteredSubLayers = cStructResource.FilteredLayers;
                sprx.SubLayerNamesMapping = cStructResource.SubLayerNamesMapping;
                sprx.CopyrightMapping = cStructResource.CopyrightMapping;
                sprx.MetadataMapping = cStructResource.MetadataMapping;
            }

            // Only service proxies carry the proxy-URL setting and a link back to their resource;
            // MapResource is what ServiceLayerProxy exposes as the originating resource.
            if (proxy is ServiceLayerProxy)
            {
                ServiceLayerProxy sproxy = (ServiceLayerProxy)proxy;
                //proxy vrstva se při nastavení UseProxy musí přenastavit zesebe
                sproxy.SetUseProxyURL(cResource.UseProxyUrl);
                sproxy.MapResource = cResource;
            }
            
            if (cResource.Copyright != null)
            {
                foreach (string val in cResource.Copyright.Values)
                {
                    proxy.Copyright.AddValue(val);
                }
            }
            if (cResource.Metadata != null)
            {
                // A Clone of the resource's metadata replaces the proxy's Metadata object.
                proxy.Metadata = cResource.Metadata.Clone();
            }

            return proxy;
        }

        #region CreateLayerProxy

        /// <summary>
        /// Vytvoření Proxy vrstvičky přes ESRI vrstvu.
        /// </summary>
        /// <exclude />
        /// <param name="Layer"></param>
        /// <returns></returns>
        public static MapLayerProxy CreateLayerProxy(Layer Layer)
        {
            // Passing a null name keeps whatever LayerName the proxy's constructor gives.
            return CreateLayerProxy(Layer, null);
        }

        /// <summary>
        /// Vytvoření kopie Proxy vrstvičky z existující Proxy vrstvičky.
        /// </summary>
        /// <exclude />
        /// <param name="LayerProxy"></param>
        /// <returns></returns>
        public static MapLayerProxy CreateLayerProxy(MapLayerProxy LayerProxy)
        {
            // Stays null when CloneLayer cannot rebuild the layer; only the seven service layer
            // types it handles can be copied, so element, graphics, shapefile and omni-shape
            // proxies yield null.
            MapLayerProxy copiedLayerProxy = null;

            // The source's layer is never reused: CloneLayer makes a new layer object, so the copy
            // and the original are separate layers.
            Layer clonedLayer = CloneLayer(LayerProxy.Layer);
            if (clonedLayer != null)
            {
                // Passing the source's LayerName gives the copy the same display name.
                copiedLayerProxy = CreateLayerProxy(clonedLayer, LayerProxy.LayerName);

                if (LayerProxy.Copyright != null)
                {
                    copiedLayerProxy.Copyright = LayerProxy.Copyright.Clone();
                }
                if (LayerProxy.Metadata != null)
                {
                    copiedLayerProxy.Metadata = LayerProxy.Metadata.Clone();
                }

                // The source's current state becomes the copy's defaults: its ShowSubLayers
                // becomes DefaultShowSubLayers and its Visibility becomes DefaultVisibility, so
                // the copy starts out the way the source looks now.
                copiedLayerProxy.Opacity = LayerProxy.Opacity;
                copiedLayerProxy.FilterDriverVisibility = LayerProxy.FilterDriverVisibility;
                copiedLayerProxy.DefaultShowSubLayers = LayerProxy.ShowSubLayers;
                copiedLayerProxy.DefaultVisibility = LayerProxy.Visibility;

                if (copiedLayerProxy is ServiceLayerProxy)
                {
                    // Casting the source as well is sound because the cloned layer has the source
                    // layer's type and the proxy class is chosen from that type, so source and
                    // copy are the same proxy class.
                    ServiceLayerProxy serviceLayerProxy = (ServiceLayerProxy)LayerProxy;
                    ServiceLayerProxy copiedServiceLayerProxy = (ServiceLayerProxy)copiedLayerProxy;

                    copiedServiceLayerProxy.SetUseProxyURL(serviceLayerProxy.UseProxyUrl);
                    
                    if (copiedLayerProxy is StructuredLayerProxy)
                    {
                        StructuredLayerProxy structuredLayerProxy = (StructuredLayerProxy)LayerProxy;
                        StructuredLayerProxy copiedStructuredLayerProxy = (StructuredLayerProxy)copiedLayerProxy;

                        copiedStructuredLayerProxy.FilterApplied = structuredLayerProxy.FilterApplied;

                        // Sublayer state is rebuilt from the source's live SubLayers rather than
                        // from its Custom lists, so it reflects changes made after the source was
                        // created.
                        copiedStructuredLayerProxy.CustomFilteredSubLayers = new List<string>();
                        copiedStructuredLayerProxy.CustomVisibleSubLayers = new List<string>();
                        copiedStructuredLayerProxy.SubLayerNamesMapping = new Dictionary<string,string>();
                        copiedStructuredLayerProxy.CopyrightMapping = new Dictionary<string, XCopyright>();
                        copiedStructuredLayerProxy.MetadataMapping = new Dictionary<string, XMetadata>();

                        // For example, sublayer "0" visible and sublayer "1" filtered and renamed
                        // from "Roads" to "Main roads" give visible ["0"], filtered ["1"] and
                        // names {"1": "Main roads"}.
                        foreach (SubLayer subLayer in structuredLayerProxy.SubLayers)
                        {
                            if (subLayer.IsFiltered)
                                copiedStructuredLayerProxy.CustomFilteredSubLayers.Add(subLayer.InternalID);
                            if (subLayer.IsVisible)
                                copiedStructuredLayerProxy.CustomVisibleSubLayers.Add(subLayer.InternalID);
                            // Only sublayers whose LayerName differs from OrigName enter the name
                            // mapping; Dictionary.Add throws ArgumentException if two sublayers
                            // share an InternalID.
                            if (subLayer.OrigName != subLayer.LayerName)
                                copiedStructuredLayerProxy.SubLayerNamesMapping.Add(subLayer.InternalID, subLayer.LayerName);
                            // New XCopyright and XMetadata objects are built from the sublayer's
                            // Values and Uri, so the copy takes only those parts.
                            if (subLayer.Copyright != null)
                                copiedStructuredLayerProxy.CopyrightMapping.Add(subLayer.InternalID, new XCopyright(subLayer.Copyright.Values));
                            if (subLayer.Metadata != null)
                                copiedStructuredLayerProxy.MetadataMapping.Add(subLayer.InternalID, new XMetadata(subLayer.Metadata.Uri));
                        }
                    }
                }
            }
            // Null when the layer type could not be cloned.
            return copiedLayerProxy;
        }

        /// <summary>
        /// Vytvoření ProxyVrstvy.
        /// </summary>
        /// <param name="Layer"></param>
        /// <param name="LayerName"></param>
        /// <returns></returns>
        public static MapLayerProxy CreateLayerProxy(Layer Layer, string LayerName)
        {
            MapLayerProxy lProxy = null;

            // The first matching type test decides the proxy class; a layer of none of these types
            // gives null, and a caller that uses the result directly will then fail.
            if (Layer is ArcGISDynamicMapServiceLayer)
            {
                lProxy = new DynamicMapServiceLayerProxy((ArcGISDynamicMapServiceLayer)Layer);
            }
            else if (Layer is ArcGISFeatureServiceLayer)
            {
                lProxy = new FeatureServiceLayerProxy((ArcGISFeatureServiceLayer)Layer);
            }
            else if (Layer is ArcGISTiledMapServiceLayer)
            {
                lProxy = new TiledMapServiceLayerProxy((ArcGISTiledMapServiceLayer)Layer);
            }
            else if (Layer is ArcGISImageServiceLayer)
            {
                lProxy = new ImageServiceLayerProxy((ArcGISImageServiceLayer)Layer);
            }
            else if (Layer is WMSMapServiceLayer)
            {
                lProxy = new WMSMapServiceLayerProxy((WMSMapServiceLayer)Layer);
            }
            else if (Layer is MarMapServiceLayer)
            {
                lProxy = new MarMapServiceLayerProxy((MarMapServiceLayer)Layer);
            }
            else if (Layer is IMSMapServiceLayer)
            {
                lProxy = new IMSMapServiceLayerProxy((IMSMapServiceLayer)Layer);
            }
            else if (Layer is ElementLayer)
            {
                lProxy = new ElementLayerProxy((ElementLayer)Layer);
            }
            else if (Layer is SolvelinShapefileLayer)
            {
                lProxy = new ShapefileLayerProxy((SolvelinShapefileLayer)Layer);
            }
            else if (Layer is SolvelinOmniShapeLayer)
            {
                lProxy = new OmniShapeLayerProxy((SolvelinOmniShapeLayer)Layer);
            }
            else if (Layer is GraphicsLayer)
            {
                lProxy = new GraphicsLayerProxy((GraphicsLayer)Layer);
            }

            if (lProxy != null)
            {
                // A null or empty name keeps the name the proxy's constructor set.
                if (!string.IsNullOrEmpty(LayerName))
                {
                    lProxy.LayerName = LayerName;
                }

                // PostCreateLayerProxy runs only for proxies actually created, after the name is
                // set.
                PostCreateLayerProxy(lProxy);
            }

            return lProxy;
        }
        #endregion

        /// <summary>
        /// Pro stávající nově vytvořené vrstvy, může se dodatečně
        /// odlišit některými vlastnostmi, pokud toto není na úrovni
        /// konstruktoru vrstvy nastaveno.
        /// </summary>
        /// <param name="cLayerProxy"></param>
        private static void PostCreateLayerProxy(MapLayerProxy cLayerProxy)
        {
            if (cLayerProxy != null)
            {

                // Structured proxies take CheckUrl from BaseUrl for IMS, WMS and Mar and from Url
                // for the rest; a proxy that matches none of the four outer branches is left
                // without a CheckUrl.
                if (cLayerProxy is StructuredLayerProxy)
                {
                    if (cLayerProxy is IMSMapServiceLayerProxy)
                        cLayerProxy.CheckUrl = ((IMSMapServiceLayerProxy)cLayerProxy).BaseUrl;

                    else if (cLayerProxy is WMSMapServiceLayerProxy)
                        cLayerProxy.CheckUrl = ((WMSMapServiceLayerProxy)cLayerProxy).BaseUrl;

                    else if (cLayerProxy is MarMapServiceLayerProxy)
                        cLayerProxy.CheckUrl = ((MarMapServiceLayerProxy)cLayerProxy).BaseUrl;

                    else
                        cLayerProxy.CheckUrl = ((StructuredLayerProxy)cLayerProxy).Url;
                }
                else if (cLayerProxy is SimpleQueryableLayerProxy)
                {
                    // Simple queryable, tiled and image service proxies each use their own Url as
                    // CheckUrl.
                    cLayerProxy.CheckUrl = ((SimpleQueryableLayerProxy)cLayerProxy).Url;
                }
                else if (cLayerProxy is TiledMapServiceLayerProxy)
                {
                    cLayerProxy.CheckUrl = ((TiledMapServiceLayerProxy)cLayerProxy).Url;
                }
                else if (cLayerProxy is ImageServiceLayerProxy)
                {
                    cLayerProxy.CheckUrl = ((ImageServiceLayerProxy)cLayerProxy).Url;
                }
            }
        }

        #region CloneLayer

        /// <summary>
        /// Zkopíruje originální vrstvičku, aby se pro kopii proxy vytvořila vždy nová vrstva.
        /// </summary>
        /// <exclude />
        /// <param name="cLayer"></param>
        /// <returns></returns>
        private static Layer CloneLayer(Layer cLayer)
        {
            // Only connection settings are carried over: Url and Token for the four ArcGIS types,
            // the image format for dynamic and WMS layers, server, service and client version for
            // IMS, and Extended for Mar; any other layer type returns null.
            Layer clonedLayer = null;

            if (cLayer is ArcGISDynamicMapServiceLayer)
            {
                ArcGISDynamicMapServiceLayer oLayer = (ArcGISDynamicMapServiceLayer)cLayer;
                // The clone gets no InitializationFailed subscription, unlike the layers built
                // from XML.
                clonedLayer = new ArcGISDynamicMapServiceLayer()
                {
                    Url = oLayer.Url,
                    Token = oLayer.Token,
                    ImageFormat = oLayer.ImageFormat
                };
            }
            else if (cLayer is ArcGISFeatureServiceLayer)
            {
                ArcGISFeatureServiceLayer oLayer = (ArcGISFeatureServiceLayer)cLayer;
                clonedLayer = new ArcGISFeatureServiceLayer()
                {
                    Url = oLayer.Url,
                    Token = oLayer.Token
                };
            }
            else if (cLayer is ArcGISTiledMapServiceLayer)
            {
                ArcGISTiledMapServiceLayer oLayer = (ArcGISTiledMapServiceLayer)cLayer;
                clonedLayer = new ArcGISTiledMapServiceLayer()
                {
                    Url = oLayer.Url,
                    Token = oLayer.Token
                };
            }
            else if (cLayer is ArcGISImageServiceLayer)
            {
                ArcGISImageServiceLayer oLayer = (ArcGISImageServiceLayer)cLayer;
                clonedLayer = new ArcGISImageServiceLayer()
                {
                    Url = oLayer.Url,
                    Token = oLayer.Token
                };
            }
            else if (cLayer is IMSMapServiceLayer)
            {
                IMSMapServiceLayer oIMSLayer = (IMSMapServiceLayer)cLayer;
                clonedLayer = new IMSMapServiceLayer()
                {
                    ServerUrl = oIMSLayer.ServerUrl,
                    ServiceName = oIMSLayer.ServiceName,
                    ClientVersion = oIMSLayer.ClientVersion
                };
            }
            else if (cLayer is WMSMapServiceLayer)
            {
                WMSMapServiceLayer oWMSLayer = (WMSMapServiceLayer)cLayer;
                clonedLayer = new WMSMapServiceLayer()
                {
                    Url = oWMSLayer.Url,
                    ImageFormat = oWMSLayer.ImageFormat
                };
            }
            else if (cLayer is MarMapServiceLayer)
            {
                MarMapServiceLayer oMarLayer = (MarMapServiceLayer)cLayer;
                clonedLayer = new MarMapServiceLayer()
                {
                    Url = oMarLayer.Url,
                    Extended = oMarLayer.Extended
                };
            }

            return clonedLayer;
        }
        #endregion

        /// <summary>
        /// Obsluha neúspěšné inicializace vrstvy.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void Layer_InitializationFailed(object sender, EventArgs e)
        {
        }
    }
}
