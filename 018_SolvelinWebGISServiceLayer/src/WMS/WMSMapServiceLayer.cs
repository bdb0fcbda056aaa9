/*
 * A dynamic map layer for a WMS service. Initialize fetches the capabilities through WMSLayerInit,
 * which hands the document to the parse methods that fill Version, Layers, spatial reference, full
 * extent and image formats. LayerInit or the failure handler then finishes initialisation. GetUrl
 * later builds each GetMap request from those values and VisibleLayers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.ServiceLayer.WMS
{
    /// <summary>
    /// WMS map service layer: reads the capabilities on Initialize and builds GetMap requests.
    /// </summary>
    public class WMSMapServiceLayer : DynamicMapServiceLayer
    {
        public delegate void WMSServiceLayerInit();

        /// <summary>
        /// A value of 0 or less means no spatial reference is given; the capabilities then supply it.
        /// </summary>
        public WMSMapServiceLayer(Int32 SpatialReferenceWKID)
        {
            if (SpatialReferenceWKID > 0)
            {
                this.SpatialReference = new SpatialReference(SpatialReferenceWKID);
            }
        }

        public WMSMapServiceLayer() : this(-1)
        {
        }

        /// <summary>
        /// Service URL (without the WMS query).
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// The service URL without any query part.
        /// </summary>
        public string BaseUrl
        {
            // Everything from the first '?' is dropped, e.g. service?map=x becomes service, so
            // GetUrl can append its own query.
            get { return Url == null ? null : Url.Split('?')[0]; }
        }

        public string ProxyURL { get; set; }

        /// <summary>
        /// The GetMap format (MIME type), e.g. image/png.
        /// </summary>
        public string ImageFormat { get; set; }

        /// <summary>
        /// The WMS version the service answered with.
        /// </summary>
        public string Version { get; set; }

        public string[] AvailableImageFormats { get; private set; }

        public LayerInfo[] Layers { get; set; }

        /// <summary>
        /// Empty by default, which sends an empty LAYERS parameter.
        /// </summary>
        private int[] _VisibleLayers = new int[0];
        /// <summary>
        /// Holds indices into Layers.
        /// </summary>
        public int[] VisibleLayers
        {
            get
            {
                return _VisibleLayers;
            }
            set
            {
                _VisibleLayers = value;
                // Redraws only while the layer is visible; a hidden layer uses the new list at its
                // next GetUrl.
                if (Visible)
                {
                    OnLayerChanged();
                }
            }
        }

        private bool initializing = false;

        public override void Initialize()
        {
            // Calls made while the capabilities request is running, or after initialisation, do
            // nothing.
            if (initializing || IsInitialized) return;
            initializing = true;
            WMSLayerInit pCommunicator = new WMSLayerInit(WMSUrlProvider.GetWMSUrl(Url, ProxyURL),
                ParseLayers, ParseSpatialReference, ParseVersion, ParseFullExtent, ParseImageFormats, LayerInit);
            pCommunicator.OnFailed += pCommunicator_OnFailed;
            pCommunicator.Execute(-1);
        }

        private bool completed = false;

        /// <summary>
        /// Ends the initialisation once, as failed where the reply gave no layers.
        /// </summary>
        private void LayerInit()
        {
            // Guards against finishing twice, e.g. when the failure handler and the normal
            // completion both call this.
            if (completed) return;
            completed = true;
            if (Layers == null && InitializationFailure == null)
            {
                InitializationFailure = new Exception("Služba nevrátila popis WMS.");
            }
            base.Initialize();
        }

        /// <summary>
        /// A reply that can't be read ends the initialisation here, since WMSLayerInit then skips it.
        /// </summary>
        private void pCommunicator_OnFailed(NetComunicator sender, string e)
        {
            this.InitializationFailure = new Exception(e);
            LayerInit();
        }

        public override void GetUrl(ImageParameters properties, OnUrlComplete onComplete)
        {
            Envelope pExtent = properties.Extent;
            // Names are sent in VisibleLayers order: indices [2, 0] send the InternalID of
            // Layers[2], then that of Layers[0], comma-joined.
            string pLayers = string.Join(",", this.VisibleLayers.Select(x => this.Layers[x].InternalID));
            // Version 1.3.0 names the parameter CRS, and any other or unknown version names it
            // SRS. An unknown version is sent as 1.1.1.
            bool v130 = Version == "1.3.0";
            // Numbers use the invariant culture, so decimals keep a '.' under any locale. With no
            // spatial reference the code sent is EPSG:0, and FORMAT falls back to image/png.
            var pQuery = new Dictionary<string, string>()
            {
                { "SERVICE", "WMS" },
                { "REQUEST", "GetMap" },
                { "VERSION", Version ?? "1.1.1" },
                { "LAYERS", pLayers },
                { "STYLES", string.Empty },
                { v130 ? "CRS" : "SRS", "EPSG:" + (SpatialReference == null ? 0 : SpatialReference.WKID) },
                { "BBOX", string.Join(",", new[] { pExtent.XMin, pExtent.YMin, pExtent.XMax, pExtent.YMax }.Select(x => x.ToString(CultureInfo.InvariantCulture))) },
                { "WIDTH", properties.Width.ToString(CultureInfo.InvariantCulture) },
                { "HEIGHT", properties.Height.ToString(CultureInfo.InvariantCulture) },
                { "FORMAT", ImageFormat ?? "image/png" },
                { "TRANSPARENT", "TRUE" }
            };
            // Only values are escaped; an empty STYLES still appears as STYLES=.
            string pUrl = BaseUrl + "?" + string.Join("&", pQuery.Select(x => x.Key + "=" + Uri.EscapeDataString(x.Value)));
            // The result carries the same extent the BBOX was built from.
            onComplete(UriProxyHandler.PrefixProxy(pUrl, ProxyURL), new ImageResult(pExtent, properties.Height));
        }

        #region Data parsers

        private void ParseVersion(XDocument XMLDocument)
        {
            this.Version = WMSCapabilities.ParseVersion(XMLDocument);
        }

        private void ParseLayers(XDocument XMLDocument)
        {
            this.Layers = WMSCapabilities.ParseLayers(XMLDocument);
        }

        /// <summary>
        /// A spatial reference given to the constructor is kept.
        /// </summary>
        private void ParseSpatialReference(XDocument XMLDocument)
        {
            int? pWkid = WMSCapabilities.ParseSpatialReference(XMLDocument);
            if (this.SpatialReference == null && pWkid.HasValue)
            {
                this.SpatialReference = new SpatialReference(pWkid.Value);
            }
        }

        private void ParseFullExtent(XDocument XMLDocument)
        {
            // Uses the spatial reference set when this runs; with none, the first bounding box in
            // the document is taken.
            this.FullExtent = WMSCapabilities.ParseFullExtent(XMLDocument, this.SpatialReference == null ? (int?)null : this.SpatialReference.WKID);
            if (this.FullExtent != null)
            {
                // The extent is then expressed in the same reference that GetUrl sends as SRS or
                // CRS.
                this.FullExtent.SpatialReference = this.SpatialReference;
            }
        }

        private void ParseImageFormats(XDocument XMLDocument)
        {
            this.AvailableImageFormats = WMSCapabilities.ParseImageFormats(XMLDocument);
            // A format set before initialisation is kept.
            if (string.IsNullOrWhiteSpace(this.ImageFormat))
            {
                // Prefers the first format containing png (from image/jpeg and image/png it picks
                // image/png), then the first one offered. If the service offers none, it stays
                // null and GetUrl sends image/png.
                this.ImageFormat = this.AvailableImageFormats.FirstOrDefault(x => x.Contains("png")) ?? this.AvailableImageFormats.FirstOrDefault();
            }
        }

        #endregion
    }
}
