/*
 * Serves an ArcIMS map service as an ArcGIS dynamic layer through ArcXML requests. Initialize
 * sends one service-info request and passes its response to ParseLayers, ParseSpatialReference and
 * ParseFullExtent; the LayerInit callback then finishes base initialization, and a failure is
 * stored in InitializationFailure instead. GetUrl and GetLegendUrl draw numbers from one shared
 * request counter and send their requests. Their OnUrlExtracted handlers act only on the reply to
 * the newest request of their kind. VisibleLayers holds indexes into Layers, so it is usable only
 * after ParseLayers has filled Layers.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using System.Xml.Linq;
using Solvelin.WebGIS.ServiceLayer.IMS.ArcXML;
using System.Collections.Concurrent;

namespace Solvelin.WebGIS.ServiceLayer.IMS
{
    /// <summary>
    /// ArcIMS map service layer.
    /// </summary>
    public class IMSMapServiceLayer : DynamicMapServiceLayer
    {

        #region Constructors

        /// <summary>
        ///  Constructor with spatial reference WKID.
        /// </summary>
        public IMSMapServiceLayer(Int32 SpatialReferenceWKID)
        {
            // Connector starts as the provider's default and can be reassigned before requests are
            // made, because every URL is built from it when the request is sent.
            this.Connector = ArcXMLProvider.DefaultConnector;
            // -1 means no spatial reference is set here; ParseSpatialReference then supplies one
            // during initialization.
            if (SpatialReferenceWKID != -1)
            {
                this.SpatialReference = new SpatialReference(SpatialReferenceWKID);
            }
        }

        /// <summary>
        /// Passes -1, so the spatial reference is left to initialization.
        /// </summary>
        public IMSMapServiceLayer() : this(-1)
        {

        }

        #endregion

        #region Properties
        /// <summary>
        /// Proxy URL .
        /// </summary>
        public String ProxyURL { get; set; }

        /// <summary>
        /// Server URL - protocol, URL, virtual directory.
        /// </summary>
        public String ServerUrl { get; set; }

        /// <summary>
        /// ArcGIS server FCGI or CGI connector .
        /// </summary>
        public string Connector { get; set; }

        /// <summary>
        /// Service name.
        /// </summary>
        public String ServiceName { get; set; }

        /// <summary>
        /// Specifies client version to be submitted.
        /// </summary>
        public String ClientVersion { get; set; }

        #endregion

        /// <summary>
        /// Event that will be raised if the map will be refreshed.
        /// </summary>
        public event EventHandler<MapExtentDef> OnMapRefreshed;

        /// <summary>
        /// Event that will be raised if the legend will be refreshed.
        /// </summary>
        public event EventHandler OnLegendRefreshed;

        #region Map related

        /// <summary>
        /// Internal map request ID counter.
        /// </summary>
        private Int32 _RequestIDCounter = 0;

        /// <summary>
        /// Internal map request ID.
        /// </summary>
        private Int32 _MapRequestID = 0;

        /// <summary>
        /// Internal legend request ID.
        /// </summary>
        private Int32 _LegendRequestID = 0;

        /// <summary>
        /// Get or sets map legend URL.
        /// </summary>
        public String LegendURL { get; private set; }

        /// <summary>
        /// Get or sets map layer collection.
        /// </summary>
        public LayerInfo[] Layers { get; set; }
        /// <summary>
        /// Get or sets Fields collection.
        /// </summary>
        public FieldsOfLayersCollection[] FieldsOfLayers { get; set; }

        private int[] _VisibleLayers = new int[0];
        /// <summary>
        /// Each entry is an index into Layers, which after ParseLayers equals that layer's ID. Only
        /// assigning a new array triggers a redraw; changing elements of the current array does not
        /// call OnLayerChanged. While the layer is hidden, the new set is only stored and takes
        /// effect on the next GetUrl.
        /// </summary>
        public int[] VisibleLayers {
            get
            {
                return _VisibleLayers;
            }
            set
            {
                _VisibleLayers = value;
                if (Visible)
                {
                    OnLayerChanged();
                }
            }
        }

        #endregion

        private void LayerInit()
        {
            base.Initialize();
        }

        private bool initializing = false;
        public override void Initialize()
        {
            // Repeated calls while the service-info request is outstanding, or after success,
            // return without sending another request.
            if (initializing || IsInitialized) return;
            initializing = true;
            IMSLayerInit pCommunicator = new IMSLayerInit(ArcXMLProvider.ArcXMLGetURL(ProxyURL, ServerUrl, Connector, ServiceName, ClientVersion, false), ArcXMLProvider.ArcXMLGetServiceInfo(), new XMLOutputHandler(ParseLayers), new XMLOutputHandler(ParseSpatialReference), new XMLOutputHandler(ParseFullExtent), LayerInit);
            pCommunicator.OnFailed += pCommunicator_OnFailed;
            // Initialization uses request ID -1, outside the range the counter hands out to map
            // and legend requests, which starts at 0.
            pCommunicator.Execute(-1);
        }

        void pCommunicator_OnFailed(NetComunicator sender, string e)
        {
            this.InitializationFailure = new Exception(e);
        }

        public override void GetUrl(ImageParameters properties, OnUrlComplete onComplete)
        {
            Envelope pExtent = properties.Extent;
            Int32 pWidth = properties.Width;
            Int32 pHeight = properties.Height;

            // Takes the next number from the counter shared with GetLegendUrl and records it as
            // the current map request. For example, after map requests 0 and 1 and legend request
            // 2, this call uses 3, and a late reply to request 1 is then ignored by
            // IMSMapImage_OnUrlExtracted.
            this._MapRequestID = this._RequestIDCounter++;
            List<string> pLayerIDs = new List<string>();
            // Translates layer indexes into the server's own layer IDs. An index outside Layers
            // throws, and so does calling this before Layers is set.
            foreach (int pLayerID in this.VisibleLayers) pLayerIDs.Add(this.Layers[pLayerID].InternalID);
            IMSMapImage pCommunicator = new IMSMapImage(ArcXMLProvider.ArcXMLGetURL(ProxyURL, ServerUrl, Connector, ServiceName, ClientVersion, false),
                ProxyURL,
                ArcXMLProvider.ArcXMLGetImage(pLayerIDs, pExtent, pWidth, pHeight),
                pExtent,
                pWidth,
                pHeight,
                onComplete);

            pCommunicator.OnUrlExtracted += IMSMapImage_OnUrlExtracted;
            pCommunicator.Execute(_MapRequestID);
            // Raised right after the request is sent, not when the image URL comes back. Listeners
            // therefore see the requested extent and size even if that reply is later discarded.
            if (OnMapRefreshed != null)
            {
                OnMapRefreshed(this, new MapExtentDef(pExtent, pWidth, pHeight));
            }
        }


        public void GetLegendUrl(Envelope Extent, int Width, int Height, IList<string> FeatureClassNames)
        {
            // Shares the counter with map requests, so map and legend IDs never collide; only the
            // newest legend request updates LegendURL.
            this._LegendRequestID = _RequestIDCounter++;
            IMSMapLegend pLegendCommunicator = new IMSMapLegend(ArcXMLProvider.ArcXMLGetURL(ProxyURL, ServerUrl, Connector, ServiceName, ClientVersion, false),
                ProxyURL,
                ArcXMLProvider.ArcXMLGetLegend(FeatureClassNames, Extent, Width, Height, true),
                Extent,
                Width,
                Height);
            pLegendCommunicator.OnUrlExtracted += IMSMapLegend_OnUrlExtracted;
            pLegendCommunicator.Execute(_LegendRequestID);
        }

        private void IMSMapImage_OnUrlExtracted(object sender, IMSMapImageEventArgs e)
        {
            IMSMapImage pSender = (IMSMapImage)sender;
            // Replies to superseded map requests are dropped, so a slow response cannot replace a
            // newer view.
            if (pSender.RequestID != this._MapRequestID) return;
            String pUrl = e.URL;
            
            e.Procedure.Invoke(pUrl, new ImageResult(e.Extent, 0));
            return;
        }

        private void IMSMapLegend_OnUrlExtracted(object sender, IMSMapImageEventArgs e)
        {
            IMSMapLegend pSender = (IMSMapLegend)sender;
            // Only the newest legend reply sets LegendURL and raises OnLegendRefreshed.
            if (pSender.RequestID != this._LegendRequestID) return;
            LegendURL = e.URL;
            if (OnLegendRefreshed != null)
            {
                OnLegendRefreshed(this, new EventArgs());
            }
        }

        public string GetUrlWithClientVersion(bool IsQuery, bool UseProxyUrl)
        {
            // The proxy is passed only when UseProxyUrl is true; otherwise null goes in its place.
            // IsQuery is forwarded unchanged.
            return ArcXMLProvider.ArcXMLGetURL(UseProxyUrl ? ProxyURL : null, ServerUrl, Connector, ServiceName, ClientVersion, IsQuery);
        }

        public string GetUrl()
        {
            // This overload passes neither the proxy nor the client version.
            return ArcXMLProvider.ArcXMLGetURL(ServerUrl, Connector, ServiceName);
        }
    
        public delegate void IMSServiceLayerInit();

        #region Data parsers
        private void ParseSpatialReference(XDocument XMLDocument)
        {
            // The response is not read; without a spatial reference from the constructor, WKID 102067 is used.
            if (this.SpatialReference == null)
            {
                this.SpatialReference = new SpatialReference(102067);
            }
        }

        private void ParseFullExtent(XDocument XMLDocument)
        {
            // Replaced before parsing. Without an Initial_Extent envelope, the full extent is
            // therefore a new empty Envelope rather than a previous value.
            this.FullExtent = new Envelope();
            // Only ENVELOPE elements named Initial_Extent count, and a missing bound attribute
            // becomes 0.
            var pExtents = XMLDocument.Descendants("ENVELOPE").Where(pX => pX.Attribute("name") != null && pX.Attribute("name").Value == "Initial_Extent").Select(pX => new { MinX = pX.Attribute("minx") == null ? 0 : Extensions.ParseDouble(pX.Attribute("minx").Value, 0), MaxX = pX.Attribute("maxx") == null ? 0 : Extensions.ParseDouble(pX.Attribute("maxx").Value, 0), MinY = pX.Attribute("miny") == null ? 0 : Extensions.ParseDouble(pX.Attribute("miny").Value, 0), MaxY = pX.Attribute("maxy") == null ? 0 : Extensions.ParseDouble(pX.Attribute("maxy").Value, 0) });

            // When there are several matches, the first in document order wins.
            if (pExtents.Count() > 0)
            {
                this.FullExtent.XMin = pExtents.First().MinX;
                this.FullExtent.XMax = pExtents.First().MaxX;
                this.FullExtent.YMin = pExtents.First().MinY;
                this.FullExtent.YMax = pExtents.First().MaxY;
            }
        }

        private void ParseLayers(XDocument XMLDocument)
        {
            // 96 is used when the response has no SCREEN element or that element has no dpi
            // attribute. A non-numeric dpi makes Convert.ToInt32 throw.
            Int32 pDPI = 96;
            //<SCREEN height="2508" width="2508" dpi="96">
            var pScreen = XMLDocument.Descendants("SCREEN").FirstOrDefault();
            if (pScreen != null && pScreen.Attribute("dpi") != null) { pDPI = Convert.ToInt32(pScreen.Attribute("dpi").Value); }

            // type, id, name and visible are read without null checks, so a LAYERINFO missing any
            // of them throws when the query is enumerated. minscale defaults to 0 and maxscale to
            // positive infinity. FIELD elements likewise need name, type and size.
            var pLayers = XMLDocument.Descendants("LAYERINFO").Select(pX => new { LayerFeatureType = pX.Attribute("type").Value, LayerID = pX.Attribute("id").Value, LayerName = pX.Attribute("name").Value, LayerVisible = pX.Attribute("visible").Value, LayerMinscale = pX.Attribute("minscale") == null ? 0 : Extensions.ParseDouble(pX.Attribute("minscale").Value, 0), LayerMaxScale = pX.Attribute("maxscale") == null ? Double.PositiveInfinity : Extensions.ParseDouble(pX.Attribute("maxscale").Value, Double.PositiveInfinity), LayerFields = pX.Descendants("FIELD").Select(pFX => new { FieldName = pFX.Attribute("name").Value, FieldType = pFX.Attribute("type").Value, FieldSize = pFX.Attribute("size").Value }) });


            this.Layers = new LayerInfo[pLayers.Count()];
            this.FieldsOfLayers = new FieldsOfLayersCollection[pLayers.Count()];
            // Layers are filled from the end. With three LAYERINFO elements A, B and C in document
            // order, A gets index and ID 2, B gets 1 and C gets 0; ID always equals the array
            // index.
            var pLayerCount = this.Layers.Count() - 1;
            foreach (var pLayer in pLayers)
            {
                // DefaultVisibility is true only for the exact string "true". Scales are
                // multiplied by the DPI, divided by 0.0254 and rounded: minscale 0.5 at 96 dpi
                // gives 0.5 * 96 / 0.0254 = 1889.76, stored as 1890. A min scale of 0 or an
                // infinite max scale is kept as is.
                this.Layers[pLayerCount] =
                    new LayerInfo
                    {
                        ID = pLayerCount,
                        InternalID = pLayer.LayerID,
                        Name = pLayer.LayerName,
                        Alias = pLayer.LayerName,
                        Comment = pLayer.LayerName,
                        DefaultVisibility = pLayer.LayerVisible == "true",
                        FeatureType = pLayer.LayerFeatureType,
                        MinScale = pLayer.LayerMinscale > 0 ? Math.Round(pLayer.LayerMinscale * pDPI / 0.0254) : pLayer.LayerMinscale,
                        MaxScale = !Double.IsInfinity(pLayer.LayerMaxScale) ? Math.Round(pLayer.LayerMaxScale * pDPI / 0.0254) : pLayer.LayerMaxScale
                    };
                // A layer without FIELD elements leaves its FieldsOfLayers entry null.
                if (pLayer.LayerFields.Count() > 0)
                {
                    var _LayerDefinition = new FieldsOfLayersCollection();
                    foreach (var pField in pLayer.LayerFields)
                    {
                        string pFieldName = pField.FieldName;
                        // A qualified name keeps only the text after the last dot as Name (a.b.COL
                        // becomes COL), while DBName keeps the full name.
                        if (pFieldName.Contains('.'))
                        {
                            pFieldName = pFieldName.Substring(pFieldName.LastIndexOf('.') + 1);
                        }
                        // Type and size must be integers; Int32.Parse throws on anything else,
                        // which aborts the whole parse.
                        _LayerDefinition.Fields.Add(new IMSField(pFieldName, pField.FieldName, Int32.Parse(pField.FieldType), Int32.Parse(pField.FieldSize)));
                    }
                    this.FieldsOfLayers[pLayerCount] = _LayerDefinition;
                }
                pLayerCount--;
            }
        }
        #endregion

    }
}
