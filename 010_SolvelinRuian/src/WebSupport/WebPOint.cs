/*
 * Base for query classes. It packages a URL, optional POST content and optional cookies into a
 * WebQueryParams; the shorter overloads forward to the three-argument version.
 */
using System.Net;

namespace Solvelin.Ruian.WebSupport
{
  /// <summary>
  /// Základní metody pro práci s Webem.
  /// </summary>
  public class WebPoint
  {
    internal WebQueryParams CreateParams(string cUrl)
    {
      // This overload sets PostContent to string.Empty, whereas the cookie-only overload passes
      // null.
      return CreateParams(cUrl, string.Empty);
    }

    internal WebQueryParams CreateParams(string cUrl, CookieContainer cCookies)
    {
      return CreateParams(cUrl, null, cCookies);
    }

    internal WebQueryParams CreateParams(string cUrl, string cPostContent)
    {
      return CreateParams(cUrl, cPostContent, null);
    }

    internal WebQueryParams CreateParams(string cUrl, string cPostContent, CookieContainer cCookies)
    {
      WebQueryParams lRet = new WebQueryParams() {
    RequestUrl = cUrl,
    PostContent = cPostContent,
    Cookies = cCookies
  };
  return lRet;
    }


  }
}
