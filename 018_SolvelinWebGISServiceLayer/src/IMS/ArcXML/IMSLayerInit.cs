/*
 * Sends a layer information request and, on success, parses the reply once and passes that same
 * document to the layer, spatial reference and full extent handlers, in that order. The supplied
 * initialisation callback then runs in every case. The handlers are held in fields from
 * construction until the reply arrives.
 */
using System;
using System.Net;
using System.Xml.Linq;

namespace Solvelin.WebGIS.ServiceLayer.IMS.ArcXML
{
    public class IMSLayerInit : NetComunicatorQuery
    {
        private XMLOutputHandler ParseLayers;
        private XMLOutputHandler ParseSpatialReference;
        private XMLOutputHandler ParseFullExtent;

        private IMSMapServiceLayer.IMSServiceLayerInit LayerInitialization;

        public IMSLayerInit(string IMSUrl, 
                            string Query,
                            XMLOutputHandler ParseLayers,
                            XMLOutputHandler ParseSpatialReference,
                            XMLOutputHandler ParseFullExtent,
                            IMSMapServiceLayer.IMSServiceLayerInit Init) : base(IMSUrl, Query) 
        {
            this.ParseLayers = ParseLayers;
            this.ParseSpatialReference = ParseSpatialReference;
            this.ParseFullExtent = ParseFullExtent;
            LayerInitialization = Init;
        }

        protected override void client_UploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            Exception error;
            try
            {
                if (!CheckForError(e, out error))
                {
                    XDocument Result = XDocument.Parse(e.Result);
                    ParseLayers(Result);
                    ParseSpatialReference(Result);
                    ParseFullExtent(Result);
                }
            }
            finally
            {
                // This also runs after an error, when none or only some of the handlers ran, so the
                // callback must cope with layer data that was never filled in.
                LayerInitialization();
            }
        }

    }
}
