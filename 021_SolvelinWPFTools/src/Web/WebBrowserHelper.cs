/*
 * Opens the address in the default browser only when it passes the http/https check, otherwise
 * doing nothing.
 */
using System.Diagnostics;

namespace Solvelin.WPFTools.Web
{
    public static class WebBrowserHelper
    {
        public static void TryOpenPage(string cUrl)
        {
            if (UriValidator.ValidateUri(cUrl))
            {
                Process.Start(new ProcessStartInfo(cUrl) { UseShellExecute = true });
            }
        }
    }
}
