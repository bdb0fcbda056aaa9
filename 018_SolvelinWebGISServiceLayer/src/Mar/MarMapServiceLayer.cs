/*
 * Serves an ArcGIS dynamic map layer whose layer list is built in code rather than read from the
 * server, so Initialize fills Layers and completes base initialization in one synchronous call.
 * Each GetUrl call turns the visible layers that fit the current scale into a space-separated
 * identifier list. It then builds a query string with the image size and rounded extent and sends
 * it through MarMapImage under a fresh request ID. MarMapImage_OnUrlExtracted passes the returned
 * URL on only for the newest request. Extended must be set before Initialize to add its extra
 * layers.
 */
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Solvelin.WebGIS.ServiceLayer.Mar
{
    public class MarMapServiceLayer : DynamicMapServiceLayer
    {

        /// <summary>
        /// Internal map request ID counter.
        /// </summary>
        private Int32 _RequestIDCounter = 0;

        /// <summary>
        /// Internal map request ID.
        /// </summary>
        private Int32 _MapRequestID = 0;

        /// <summary>
        /// Is this instance beginning to initialize?
        /// </summary>
        private bool initializing = false;

        /// <summary>
        /// Any WKID passed is used as given; the parameterless constructor leaves SpatialReference
        /// unset.
        /// </summary>
        public MarMapServiceLayer(Int32 SpatialReferenceWKID)
        {
            this.SpatialReference = new SpatialReference(SpatialReferenceWKID);
            
        }

        public MarMapServiceLayer()
        {

        }

        /// <summary>
        /// Property - Map server URL.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Url with the handler path appended, so a trailing slash on Url produces a double slash.
        /// GetUrl sends its requests to the proxied Url, not to this value.
        /// </summary>
        public string BaseUrl
        {
            get { return String.Format("{0}/handlers/getMap.ashx", this.Url); }
        }

        /// <summary>
        /// Property - Proxy URL.
        /// </summary>
        public string ProxyURL { get; set; }

        /// <summary>
        /// Read only by ParseLayers, so it takes effect only if set before Initialize.
        /// </summary>
        public bool Extended { get; set; } = false;

        public LayerInfo[] Layers { get; set; }

        private int[] _VisibleLayers = new int[0];

        /// <summary>
        /// Entries index Layers directly. Only assigning a new array triggers OnLayerChanged, and
        /// only while the layer is visible.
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

        public override void Initialize()
        {
            // A second call, during or after initialization, returns at once.
            if (initializing || IsInitialized) return;
            this.initializing = true;
            this.ParseLayers();
        }
        
        private void LayerInit()
        {
            base.Initialize();
        }

        public override void GetUrl(ImageParameters properties, OnUrlComplete onComplete)
        {
            Envelope pExtent = properties.Extent;
            Int32 pWidth = properties.Width;
            Int32 pHeight = properties.Height;

            string pLayerIDs = GetVisibleLayers();

            // When no visible layer fits the current scale, the callback gets a null URL and no
            // request is sent.
            if (String.IsNullOrWhiteSpace(pLayerIDs)) { onComplete.Invoke(null, new ImageResult(pExtent, 0)); return; }

            Int32 pWKID = ((WellKnownObject)pExtent.SpatialReference).WKID;

            // Bounds are rounded to whole units, so the extent parameter holds integers with no
            // decimal separator. Math.Round rounds halves to even: 10.5 becomes 10 and 11.5
            // becomes 12.
            Double pX1 = Math.Round(pExtent.XMin);
            Double pX2 = Math.Round(pExtent.XMax);
            Double pY1 = Math.Round(pExtent.YMin);
            Double pY2 = Math.Round(pExtent.YMax);

            var imageAsGetParts = new StringBuilder();

            // GetVisibleLayers joins the identifiers with spaces. Apart from the size and extent,
            // the parameters are fixed values.
            imageAsGetParts.AppendFormat("maplayers={0}", pLayerIDs);
            imageAsGetParts.Append("&pointx=0");
            imageAsGetParts.Append("&pointy=0");
            imageAsGetParts.Append("&point2x=0");
            imageAsGetParts.Append("&point2y=0");
            imageAsGetParts.Append("&overwidth=1");
            imageAsGetParts.Append("&overheight=1");
            imageAsGetParts.Append("&mainmap=true");
            imageAsGetParts.Append("&localizedsid=null");
            imageAsGetParts.Append("&scaleoffset=0");
            imageAsGetParts.AppendFormat("&width={0}", pWidth);
            imageAsGetParts.AppendFormat("&height={0}", pHeight);

            // The order is xmin ymin xmax ymax, separated by spaces, for example extent=-700000
            // -1100000 -650000 -1050000.
            imageAsGetParts.AppendFormat("&extent={0} {1} {2} {3}", pX1, pY1, pX2, pY2);
            imageAsGetParts.Append("&overview=false");
            imageAsGetParts.Append("&mapaction=move");
            imageAsGetParts.Append("&themeid=3");

            // The target is Url with the proxy prefix; the query is passed separately.
            MarMapImage pCommunicator = new MarMapImage(UriProxyHandler.PrefixProxy(Url, ProxyURL), this.ProxyURL, imageAsGetParts.ToString(), pExtent, pWidth, pHeight, onComplete);
            // The ID is taken after the communicator is built but before Execute, so the handler
            // compares against the newest request. Requests 5 then 6 leave _MapRequestID at 6, and
            // a reply for 5 is dropped.
            this._MapRequestID = this._RequestIDCounter++;
            pCommunicator.OnUrlExtracted += MarMapImage_OnUrlExtracted;
            pCommunicator.Execute(_MapRequestID);
        }

        private void MarMapImage_OnUrlExtracted(object sender, MarMapImageEventArgs e)
        {
            MarMapImage pSender = (MarMapImage)sender;
            // Replies to older requests are ignored.
            if (pSender.RequestID != this._MapRequestID) return;
            String pUrl = e.URL;
            
            e.Procedure.Invoke(pUrl, new ImageResult(e.Extent, 0));
        }

        private string GetVisibleLayers()
        {
            // An index in VisibleLayers that is out of range for Layers throws when string.Join
            // enumerates the query.
            var vLayers = VisibleLayers.Select(x => Layers[x]);
            // Without a Map the scale counts as 0, which lies inside every layer's 0 to 4600
            // range, so all visible layers pass.
            double cCurrentScale = Map == null ? 0 : Map.Scale;
            // Both bounds are inclusive. Because all layers share the same limits, every layer
            // draws at scale 4600 and none draws at 4601.
            return string.Join(" ", vLayers.Where(x => x.MinScale <= cCurrentScale && x.MaxScale >= cCurrentScale)
                .Select(x => x.InternalID));
        }

        private void ParseLayers()
        {
            // IDs come from pNextId in insertion order, so each ID equals the layer's array index.
            var pLayers = new List<LayerInfo>();
            var pNextId = 0;

            pLayers.Add(CreateLayerInfo(pNextId++, "7E6595D2", "definiční body budov", "definiční body budov"));
            pLayers.Add(CreateLayerInfo(pNextId++, "A5C9CC3C", "definiční body parcel", "definiční body parcel"));
            pLayers.Add(CreateLayerInfo(pNextId++, "A4AEBF2C", "hranice parcel s vyjádřením přesnosti", "hranice parcel s vyjádřením přesnosti"));
            pLayers.Add(CreateLayerInfo(pNextId++, "423135DD", "podrobné body s vyjádřením přesnosti", "podrobné body s vyjádřením přesnosti"));

            pLayers.Add(CreateLayerInfo(pNextId++, "8B72A182", "hranice věcných břemen", "hranice věcných břemen"));
            pLayers.Add(CreateLayerInfo(pNextId++, "6A908D9B", "věcné břemeno - užívání (k celé parcele)", "věcné břemeno - užívání (k celé parcele)"));
            pLayers.Add(CreateLayerInfo(pNextId++, "9D9B78F7", "věcné břemeno - vedení (k celé parcele)", "věcné břemeno - vedení (k celé parcele)"));
            pLayers.Add(CreateLayerInfo(pNextId++, "03141023", "věcné břemeno chůze a jízdy (k celé parcele)", "věcné břemeno chůze a jízdy (k celé parcele)"));
            pLayers.Add(CreateLayerInfo(pNextId++, "70E5E1C9", "věcné břemeno (podle listiny) (k celé parcele)", "věcné břemeno (podle listiny) (k celé parcele)"));
            pLayers.Add(CreateLayerInfo(pNextId++, "77BFEA86", "ostatní věcná břemena (k celé parcele)", "ostatní věcná břemena (k celé parcele)"));
            pLayers.Add(CreateLayerInfo(pNextId++, "B8CF547C", "věcné břemeno - užívání (k části parcely)", "věcné břemeno - užívání (k části parcely)"));
            pLayers.Add(CreateLayerInfo(pNextId++, "AC1DBD1D", "věcné břemeno - vedení (k části parcely)", "věcné břemeno - vedení (k části parcely)"));
            pLayers.Add(CreateLayerInfo(pNextId++, "BD34A70D", "věcné břemeno chůze a jízdy (k části parcely)", "věcné břemeno chůze a jízdy (k části parcely)"));
            pLayers.Add(CreateLayerInfo(pNextId++, "C3E837E1", "věcné břemeno (podle listiny) (k části parcely)", "věcné břemeno (podle listiny) (k části parcely)"));
            pLayers.Add(CreateLayerInfo(pNextId++, "F4B24E8B", "ostatní věcná břemena (k části parcely)", "ostatní věcná břemena (k části parcely)"));

            pLayers.Add(CreateLayerInfo(pNextId++, "CC367FBC", "bodové pole polohové - základní (ZBPP) - TB, ZhB, PB", "bodové pole polohové - základní (ZBPP) - TB, ZhB, PB"));
            pLayers.Add(CreateLayerInfo(pNextId++, "BBC034B4", "bodové pole polohové - podrobné (PBPP)", "bodové pole polohové - podrobné (PBPP)"));
            pLayers.Add(CreateLayerInfo(pNextId++, "9275DE84", "katastrální území", "katastrální území"));
            pLayers.Add(CreateLayerInfo(pNextId++, "8244EA23", "katastrální mapa", "katastrální mapa"));

            // The extended layers go before the last layer, so its ID is 19 without Extended and
            // 23 with it. VisibleLayers indexes must match the chosen mode.
            if (Extended)
            {
                pLayers.Add(CreateLayerInfo(pNextId++, "AA671BFC", "grafické přídělové plány (mapy dřívějších pozemkových evidencí)", "grafické přídělové plány (mapy dřívějších pozemkových evidencí)"));
                pLayers.Add(CreateLayerInfo(pNextId++, "FACAAA2F", "pozemkový katastr před instrukcí A (mapy dřívějších pozemkových evidencí)", "pozemkový katastr před instrukcí A (mapy dřívějších pozemkových evidencí)"));
                pLayers.Add(CreateLayerInfo(pNextId++, "4AF08248", "pozemkový katastr - území s parcelami ZE (mapy dřívějších pozemkových evidencí)", "pozemkový katastr - území s parcelami ZE (mapy dřívějších pozemkových evidencí)"));
                pLayers.Add(CreateLayerInfo(pNextId++, "5EA2964B", "pozemkový katastr - vyřazené rastry", "pozemkový katastr - vyřazené rastry"));
            }

            pLayers.Add(CreateLayerInfo(pNextId++, "F006B2BD", "ortofoto", "ortofoto"));

            this.Layers = pLayers.ToArray();

            // Completes base initialization at once, since nothing here waits for a server reply.
            this.LayerInit();
        }

        private LayerInfo CreateLayerInfo(Int32 cID, String cInternalID, String cName, String cAlias)
        {
            // Every layer gets the same scale range and extent; Name and Alias come straight from
            // the arguments.
            return new LayerInfo()
            {
                ID = cID,
                InternalID = cInternalID,
                Name = cName,
                Alias = cAlias,
                MinScale = 0,
                MaxScale = 4600,
                Extent = new Envelope(-934000, -1244999, -405999, -914999)
            };
        }
    }
}
