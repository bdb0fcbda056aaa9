/*
 * Gives assembly-internal access to UriProxyHandler.PrefixProxy for combining a server URL with a
 * proxy.
 */
namespace Solvelin.WebGIS.ServiceLayer.Mar
{
    public class MarUrlProvider
    {
        internal static string GetMarUrl(string Url, string ProxyUrl)
        {
            return UriProxyHandler.PrefixProxy(Url, ProxyUrl);
        }
    }
}
