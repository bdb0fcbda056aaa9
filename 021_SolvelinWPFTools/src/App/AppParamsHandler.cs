/*
 * Turns a command-line style argument sequence into a dictionary. Each item starting with the dash
 * marker becomes a lower-cased key, and the next item becomes its value unless it also starts with
 * the marker.
 */
using System.Collections.Generic;
using System.Linq;

namespace Solvelin.WPFTools.App
{
    public class AppParamsHandler
    {
        private string _ParamIdent = "-";

        public Dictionary<string, string> ParseParameters(IEnumerable<string> e)
        {
            Dictionary<string, string> res = new Dictionary<string, string>();
            for (int i = 0; i < e.Count(); i++)
            {
                string s = e.ElementAt(i);
                if (s.StartsWith(_ParamIdent))
                {
                    string key = s.Substring(1).ToLower();
                    string value = string.Empty;
                    // Example: "-Out", "a.txt", "-v" gives out="a.txt" and v="". A repeated key
                    // keeps its last value, and a lone "-" gives an empty key.
                    if (e.Count() > i + 1 && e.ElementAt(i + 1).StartsWith(_ParamIdent) == false)
                    {
                        value = e.ElementAt(i + 1);
                        i++;
                    }
                    res[key] = value;
                }
            }
            return res;
        }
    }
}
