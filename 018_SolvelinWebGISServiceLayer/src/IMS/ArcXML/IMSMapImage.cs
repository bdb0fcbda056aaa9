/*
 * Sends a map image request and reads the image URL from the reply. Nothing is extracted unless a
 * handler is attached to OnUrlExtracted. The URL is prefixed with the proxy and raised together
 * with the extent, size and completion callback captured at construction, so the receiver can
 * match the image to the request that produced it.
 */
using static ESRI.ArcGIS.Client.DynamicMapServiceLayer;
using ESRI.ArcGIS.Client.Geometry;
using System;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace Solvelin.WebGIS.ServiceLayer.IMS.ArcXML
{
    internal class IMSMapImage : NetComunicatorQuery
    {
        private Envelope _Extent;
        private int _Width;
        private int _Height;
        private OnUrlComplete _Procedure;
        private string _ProxyUrl;

        internal event EventHandler<IMSMapImageEventArgs> OnUrlExtracted;

        public IMSMapImage(string IMSUrl, string ProxyUrl, string Query, Envelope Extent, int Width, int Height, OnUrlComplete Procedure) : base(IMSUrl, Query)
        {
            _Extent = Extent;
            _Width = Width;
            _Height = Height;
            _Procedure = Procedure;
            _ProxyUrl = ProxyUrl;
        }

        protected override void client_UploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            Exception DownloadError;
            // With no subscriber the reply is never parsed. A failed request, or a reply without an
            // image URL, is raised with no URL, so that the layer's callback is still called.
            string ProxiedImageUrl = null;
            if (!CheckForError(e, out DownloadError) && OnUrlExtracted != null)
            {
                string ImageURL = ExtractImageURL(e.Result);
                if (!string.IsNullOrWhiteSpace(ImageURL))
                {
                    ProxiedImageUrl = UriProxyHandler.PrefixProxy(ImageURL, _ProxyUrl); 
                }
            }
            if (OnUrlExtracted != null)
            {
                OnUrlExtracted(this, new IMSMapImageEventArgs(ProxiedImageUrl, _Extent, _Width, _Height, _Procedure));
            }
        }

        private string ExtractImageURL(string ArcXMLString)
        {
            // Takes the url of the OUTPUT child of the first IMAGE element. A missing url
            // attribute casts to null, and the caller then treats it like an empty URL.
            XDocument Reply;
            try
            {
                Reply = XDocument.Parse(ArcXMLString);
            }
            catch (System.Xml.XmlException)
            {
                return "";
            }
            var ImagePath = from pElement in Reply.Descendants("IMAGE")
                            select pElement.Element("OUTPUT").Attribute("url");
            string Result = "";
            if (ImagePath.Count() > 0) 
            {
                Result = (string)ImagePath.ToList()[0];
            }
            return Result;
        }
    }

    /// <summary>
    /// Pairs an image URL with the extent, size and completion callback of its request.
    /// </summary>
    internal class IMSMapImageEventArgs : EventArgs
    {
        public string URL { get; set; }
        public Envelope Extent { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public OnUrlComplete Procedure { get; set; }

        public IMSMapImageEventArgs(string URL, Envelope Extent, int Width, int Height, OnUrlComplete Procedure)
        {
            this.URL = URL;
            this.Extent = Extent;
            this.Width = Width;
            this.Height = Height;
            this.Procedure = Procedure;
        }
    }
}
