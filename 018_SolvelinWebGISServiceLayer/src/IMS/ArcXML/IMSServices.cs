/*
 * Requests the server's service catalog as client version 9.3, sending an unwrapped
 * GETCLIENTSERVICES body.
 */
namespace Solvelin.WebGIS.ServiceLayer.IMS.ArcXML
{
    public class IMSServices : NetComunicatorQuery
    {
        public IMSServices(string IMSUrl) : 
            base(ArcXMLProvider.ArcXMLGetURL(IMSUrl, ArcXMLProvider.DefaultConnector, "catalog", "9.3", false),
                 ArcXMLProvider.ArcXMLGetClientServices()) { }
    }
}
