/*
 * Does the same as the map image request but reads the url from the LEGEND child of IMAGE. It
 * raises the same event argument type with a null completion callback. A failed request, an absent
 * subscriber or a blank URL raises nothing. The URL is proxy-prefixed before it is raised.
 */
using static ESRI.ArcGIS.Client.DynamicMapServiceLayer;
using ESRI.ArcGIS.Client.Geometry;
using System;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace Solvelin.WebGIS.ServiceLayer.IMS.ArcXML
{
    internal class IMSMapLegend : NetComunicatorQuery
    {
        private Envelope _Extent;
        private int _Width;
        private int _Height;
        private string _ProxyUrl;

        internal event EventHandler<IMSMapImageEventArgs> OnUrlExtracted;

        public IMSMapLegend(string IMSUrl, string ProxyUrl, string Query, Envelope Extent, int Width, int Height) : base(IMSUrl, Query)
        {
            _Extent = Extent;
            _Width = Width;
            _Height = Height;
            _ProxyUrl = ProxyUrl;
        }

        protected override void client_UploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            Exception DownloadError;
            if (!CheckForError(e, out DownloadError) && OnUrlExtracted != null)
            {
                string ImageURL = ExtractImageURL(e.Result);
                if (!string.IsNullOrWhiteSpace(ImageURL))
                {
                    string ProxiedImageUrl = UriProxyHandler.PrefixProxy(ImageURL, _ProxyUrl);
                    // The legend has no completion callback, so receivers must allow Procedure to
                    // be null.
                    OnUrlExtracted(this, new IMSMapImageEventArgs(ProxiedImageUrl, _Extent, _Width, _Height, null));
                }
            }
        }

        private string ExtractImageURL(string ArcXMLString)
        {
            // Only the first IMAGE element is used; later ones are ignored.
            var ImagePath = from pElement in XDocument.Parse(ArcXMLString).Descendants("IMAGE")
                            select pElement.Element("LEGEND").Attribute("url");
            string Result = "";
            if (ImagePath.Count() > 0)
            {
                Result = (string)ImagePath.ToList()[0];
            }
            return Result;
        }
    }
}
