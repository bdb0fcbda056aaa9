/*
 * Tests whether two integer lists hold the same values, and adds a missing web scheme to
 * addresses.
 */
using Solvelin.WPFTools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Solvelin.WebGIS.Kernel.General
{
    public class Support
    {        
        /// <summary>
        /// Ignores order and counts, so {1,1,2} matches {2,1}.
        /// </summary>
        internal static bool CheckLists(IList<int> A, IList<int> B)
        {
            foreach (int i in A) { if (!B.Contains(i)){ return false; } }
            foreach (int i in B) { if (!A.Contains(i)){ return false; } }
            return true;
        }

        private static Regex _UrlRegex = new Regex(@"^http[s]{0,1}://");

        internal static string CheckUrl(string cUrl)
        {
            if (_UrlRegex.IsMatch(cUrl.ToLower())) { return cUrl; }            
            return string.Format("http://{0}", cUrl);
        }
    }
}
