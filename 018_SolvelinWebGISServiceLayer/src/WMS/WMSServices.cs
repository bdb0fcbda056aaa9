namespace Solvelin.WebGIS.ServiceLayer.WMS
{
    public class WMSServices : NetComunicator
    {
        /// <summary>
        /// "1.1.1" lands in the ProxyUrl argument of the two-argument overload, not as a version.
        /// </summary>
        public WMSServices(string WMSUrl)
            : base(WMSUrlProvider.GetWMSUrl(WMSUrl, "1.1.1"))
        { }
    }
}
