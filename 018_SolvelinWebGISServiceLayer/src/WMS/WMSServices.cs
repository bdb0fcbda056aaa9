namespace Solvelin.WebGIS.ServiceLayer.WMS
{
    public class WMSServices : NetComunicator
    {
        /// <summary>
        /// Asks for the capabilities in version 1.1.1, without a proxy.
        /// </summary>
        public WMSServices(string WMSUrl)
            : base(WMSUrlProvider.GetWMSUrl(WMSUrl, null, "1.1.1"))
        { }
    }
}
