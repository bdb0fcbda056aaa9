using System.Net;

namespace Solvelin.Ruian.WebSupport
{
    /// <summary>
    /// One request of a page: its address, the form content for a POST (none: GET) and the cookies.
    /// </summary>
    public class WebQueryParams
    {
        public string RequestUrl { get; set; }
        public string PostContent { get; set; }
        public CookieContainer Cookies { get; set; }
    }
}
