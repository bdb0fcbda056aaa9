/*
 * Names a base communicator query for ArcXML requests, adding no behaviour.
 */
namespace Solvelin.WebGIS.ServiceLayer.IMS.ArcXML
{
    public delegate void QueryEventHandler(ArcXMLQuery sender, string e);

    public class ArcXMLQuery : NetComunicatorQuery
    {
        public ArcXMLQuery(string IMSUrl, string Query) : base(IMSUrl, Query) { }
    }
}
