/*
 * Downloads a WMS capabilities document and hands it to caller-supplied parsers that fill in the
 * layer's version, layers, spatial reference, full extent and image formats. After the response is
 * handled, the layer's initialization callback runs, so the layer can finish starting up.
 */
using System;
using System.Xml.Linq;
using System.Net;

namespace Solvelin.WebGIS.ServiceLayer.WMS
{
    public class WMSLayerInit : NetComunicator
    {
        private XMLOutputHandler ParseLayers;
        private XMLOutputHandler ParseSpatialReference;
        private XMLOutputHandler ParseVersion;
        private XMLOutputHandler ParseFullExtent;
        private XMLOutputHandler ParseImageFormats;

        private WMSMapServiceLayer.WMSServiceLayerInit LayerInitialization;

        public WMSLayerInit(string WMSUrl, XMLOutputHandler ParseLayers,
            XMLOutputHandler ParseSpatialReference, XMLOutputHandler ParseVersion,
            XMLOutputHandler ParseFullExtent, XMLOutputHandler ParseImageFormats,
            WMSMapServiceLayer.WMSServiceLayerInit Init)
            : base(WMSUrl)
        {
            this.ParseLayers = ParseLayers;
            this.ParseSpatialReference = ParseSpatialReference;
            this.ParseVersion = ParseVersion;
            this.ParseFullExtent = ParseFullExtent;
            this.ParseImageFormats = ParseImageFormats;
            LayerInitialization = Init;
        }

        /// <summary>
        /// The parsers run in a fixed order, starting with the version; if parsing or any parser
        /// throws, the remaining parsers and the Init callback are skipped, and the base handler
        /// reports the exception through OnFailed.
        /// </summary>
        protected override void ManageResponse(DownloadStringCompletedEventArgs e)
        {
            Exception ex;
            if (!CheckForError(e, out ex))
            {
                XDocument xmlResponse = XDocument.Parse(e.Result);
                ParseVersion(xmlResponse);
                ParseLayers(xmlResponse);
                ParseSpatialReference(xmlResponse);
                ParseFullExtent(xmlResponse);
                ParseImageFormats(xmlResponse);
            }

            // This runs after cancelled, failed or empty responses too, so the layer completes
            // initialization even when no capabilities were read.
            LayerInitialization();
        }
    }
}
