/*
 * Returns true only for a well-formed absolute address whose scheme is http or https; anything
 * else returns false.
 */
using System;

namespace Solvelin.WPFTools.Web
{
    public static class UriValidator
    {
        public static bool ValidateUri(String uri)
        {
            if (!Uri.IsWellFormedUriString(uri, UriKind.Absolute))
            {
                return false;
            }

            Uri cUri;

            if (!Uri.TryCreate(uri, UriKind.Absolute, out cUri))
            {
                return false;
            }

            // A valid absolute ftp or file address still fails this check.
            return cUri.Scheme == Uri.UriSchemeHttp || cUri.Scheme == Uri.UriSchemeHttps;
        }
    }
}
