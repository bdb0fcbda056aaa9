/*
 * Posts a map image request and turns the XML reply into an image address. The base class sends
 * Query by POST to MarUrl. The overridden completion handler here reads the first URLToImage
 * element of the reply and rebuilds the address against the request URL's folder. It then raises
 * OnUrlExtracted with the stored extent, size and callback, so the listener can answer the draw
 * request that started the call.
 */
using System;
using System.Net;
using System.Linq;
using System.Xml.Linq;
using ESRI.ArcGIS.Client.Geometry;
using System.Windows;
using ESRI.ArcGIS.Client;

namespace Solvelin.WebGIS.ServiceLayer.Mar {
    class MarMapImage : NetComunicatorQuery {
        private Envelope _Extent;
        private int _Width;
        private int _Height;

        private DynamicMapServiceLayer.OnUrlComplete _Procedure;
        private string _ProxyUrl;

        internal event EventHandler<MarMapImageEventArgs> OnUrlExtracted;

        public MarMapImage(string MarUrl, string ProxyUrl, string Query, Envelope Extent,
            int Width, int Height,
            DynamicMapServiceLayer.OnUrlComplete Procedure)
            : base(MarUrl, Query) {
            _Extent = Extent;
            _Width = Width;
            _Height = Height;
            _Procedure = Procedure;
            _ProxyUrl = ProxyUrl;
        }
        protected override void client_UploadStringCompleted(object sender, UploadStringCompletedEventArgs e) {
            Exception ex;
            // A failed request, or a reply without URLToImage, is raised with no URL, so that the
            // layer's callback is still called.
            string Url = null;
            if (!CheckForError(e, out ex)) {
                // With no listener, the reply is not parsed at all, since nobody would receive the
                // result.
                if (OnUrlExtracted != null) {
                    string ImageUrl = ExtractImageURL(e.Result);

                    if (!string.IsNullOrWhiteSpace(ImageUrl)) {
                        // The folder of the request URL is joined with the file part of the
                        // returned address; for URL "a/b/servlet" and ImageUrl "x/out/img1.png",
                        // BaseUrl is "a/b" and the result is "a/b/img1.png".
                        string BaseUrl = URL.Substring(0, URL.LastIndexOf("/"));

                        Url = string.Format("{0}{1}", BaseUrl, ImageUrl.Substring(ImageUrl.LastIndexOf("/")));
                    }
                }
            }
            if (OnUrlExtracted != null) {
                OnUrlExtracted(this, new MarMapImageEventArgs(
                    Url, _Extent, _Width, _Height, _Procedure));
            }
        }
        /// <summary>
        /// Searches all depths for an element named URLToImage with no namespace and returns its
        /// text; malformed XML or a missing element both give an empty string, which the caller
        /// treats as no URL.
        /// </summary>
        private string ExtractImageURL(string ArcXMLString)
        {
            XElement URLToImageElement;
            try {
                URLToImageElement = XDocument.Parse(ArcXMLString).Descendants
                    (XName.Get("URLToImage", "")).FirstOrDefault();
            } catch (System.Xml.XmlException) {
                return string.Empty;
            }

            if (URLToImageElement != null) {
                return URLToImageElement.Value;
            }

            return string.Empty;
        }
    }
    /// <summary>
    /// Carries the resolved image URL, or null, together with the extent, size and callback of the
    /// request that produced it.
    /// </summary>
    class MarMapImageEventArgs : EventArgs
    {
        public string URL { get; set; }
        public Envelope Extent { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public DynamicMapServiceLayer.OnUrlComplete Procedure { get; set; }

        public MarMapImageEventArgs(string URL, Envelope Extent,
            int Width, int Height, DynamicMapServiceLayer.OnUrlComplete Procedure)
        {
            this.URL = URL;
            this.Extent = Extent;
            this.Width = Width;
            this.Height = Height;
            this.Procedure = Procedure;
        }
    }
}
