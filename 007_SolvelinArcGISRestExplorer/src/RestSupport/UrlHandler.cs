/*
 * Turns an entered server address into an ArcGIS REST services root of the form
 * scheme//host/arcgis/rest/services/. The address is split on slashes, a scheme and any missing
 * path segments are added, and the URL is rebuilt from the first five parts.
 */
using System.Text.RegularExpressions;

namespace Solvelin.ArcGISRestExplorer.RestSupport {
    using System.Collections.Generic;
    using System.Linq;

    public static class UrlHandler {
        /// <summary>
        /// Matches "http:" or "https:" at the start; it is applied to the lowercased first part.
        /// </summary>
        private static Regex _UrlRegex = new Regex("^http[s]{0,1}:");

        public static string CompleteUrl(string cUrl) {
            return CheckUrl(cUrl);
        }

        private static string CheckUrl(string Url) {
            if (string.IsNullOrWhiteSpace(Url)) {
                return null;
            }
            List<string> parts = Url.Split(new char[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries).ToList();


            if (!_UrlRegex.IsMatch(parts[0].ToLower())) {
                parts.Insert(0, "http:");
            }
            if (!(parts[parts.Count - 1].Equals("services", System.StringComparison.InvariantCultureIgnoreCase))) {
                if (!(parts[parts.Count - 1].Equals("rest", System.StringComparison.InvariantCultureIgnoreCase))) {
                    if (!(parts[parts.Count - 1].Equals("arcgis", System.StringComparison.InvariantCultureIgnoreCase))) {
                        parts.Add("arcgis");
                    }
                    parts.Add("rest");
                }
                parts.Add("services");
            }
            // Fewer than five parts, as with "myhost/services", returns the input unchanged; parts
            // beyond the fifth are discarded.
            if (parts.Count < 5) {
                return Url;
            } else {
                return string.Format("{0}//{1}/{2}/{3}/{4}/", parts[0], parts[1], parts[2], parts[3], parts[4]);
            }
        }


    }
}
