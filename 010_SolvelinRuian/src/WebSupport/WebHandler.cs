using System;
using System.Net;
using System.Text;

namespace Solvelin.Ruian.WebSupport
{
    /// <summary>
    /// Reads a page asynchronously (GET, or POST when PostContent holds a form) and hands its text to
    /// ResultCallback, on the thread that started the query. The request goes on after Dispose.
    /// </summary>
    public class WebHandler : IDisposable
    {
        private readonly CookieWebClient _Client = new CookieWebClient() { Encoding = Encoding.UTF8 };

        public Action<string> ResultCallback { get; set; }

        public void Query(WebQueryParams cParams)
        {
            _Client.Cookies = cParams.Cookies;
            Uri uri = new Uri(cParams.RequestUrl);
            if (string.IsNullOrEmpty(cParams.PostContent))
            {
                _Client.DownloadStringCompleted += (s, e) => Completed(e.Error == null && !e.Cancelled ? e.Result : null);
                _Client.DownloadStringAsync(uri);
            }
            else
            {
                _Client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                _Client.UploadStringCompleted += (s, e) => Completed(e.Error == null && !e.Cancelled ? e.Result : null);
                _Client.UploadStringAsync(uri, "POST", cParams.PostContent);
            }
        }

        private void Completed(string cResult)
        {
            // A failed request hands on an empty page: the reader makes it an empty document, which the searches end as not found.
            if (ResultCallback != null)
                ResultCallback(cResult ?? string.Empty);
        }

        public void Dispose()
        {
            _Client.Dispose();
        }

        private class CookieWebClient : WebClient
        {
            public CookieContainer Cookies { get; set; }

            protected override WebRequest GetWebRequest(Uri address)
            {
                WebRequest request = base.GetWebRequest(address);
                if (Cookies != null && request is HttpWebRequest)
                    ((HttpWebRequest)request).CookieContainer = Cookies;
                return request;
            }
        }
    }
}
