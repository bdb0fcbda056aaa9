/*
 * Keeps one shared, settable default proxy path for all callers, and a helper that receives a URL
 * with a proxy path and returns the URL as given.
 */
using System;

namespace Solvelin.WebGIS.ServiceLayer
{
    public class UriProxyHandler
    {
        public static String DefaultProxyUrl
        {
            get { return _proxyUrl; }
            set { _proxyUrl = value; }
        }
        internal static string PrefixProxy(string Url, string ProxyUrl)
        {
            return Url;
        }
        private static string _proxyUrl = "../ProxyHandlers/ProxyHandler.ashx";
    }
}
