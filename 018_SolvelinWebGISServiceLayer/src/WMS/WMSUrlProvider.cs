namespace Solvelin.WebGIS.ServiceLayer.WMS
{
    public class WMSUrlProvider
    {
        internal static string GetWMSUrl(string Url, string ProxyUrl)
        {
            // The query string is appended directly, so Url must not already contain a "?".
            string TargetURL = UriProxyHandler.PrefixProxy(string.Format("{0}{1}", Url, "?service=WMS&request=GetCapabilities"), ProxyUrl);
            return TargetURL;
        }
        /// <summary>
        /// Newer WMS versions return axes as lat,lon per INSPIRE, while many services still use
        /// x,y, so requesting a Version changes result axis order.
        /// </summary>
        internal static string GetWMSUrl(string Url, string ProxyUrl, string Version)
        {
            //dopisując do URL parametr Version możemy zażądać odpowiedzi serwisu w określonej wersji. Ale trzeba uważać - najnowsze wersje WMS mają
            //zmienioną kolejność osi w zwracanych wynikach (lat,lon) - wg dyrektywy INSPIRE, a wiele serwisów jeszcze zwraca dane w wymaganiach stylu (x,y)

            string TargetURL = UriProxyHandler.PrefixProxy(
                string.Format("{0}{1}{2}", Url, "?service=WMS&request=GetCapabilities&Version=", Version), ProxyUrl);
            return TargetURL;
        }

        public WMSUrlProvider()
        {

        }
    }
}
