namespace Solvelin.WebGIS.Presentation.Support
{
    /// <summary>
    /// The proxy address of the service layer (ServiceLayer.UriProxyHandler), under the names the
    /// presentation code uses; like the service layer's, PrefixProxy leaves the URL unchanged.
    /// </summary>
    public static class UriProxyHandler
    {
        public static string ProxyUrl
        {
            get { return ServiceLayer.UriProxyHandler.DefaultProxyUrl; }
        }

        public static System.Uri PrefixProxy(string Url)
        {
            return new System.Uri(Url);
        }
    }
}
