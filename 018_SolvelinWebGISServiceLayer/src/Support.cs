/*
 * Collects the message of an exception and of each inner exception into a StringBuilder, outermost
 * first, one message per line.
 */
using System;
using System.Text;

namespace Solvelin.WebGIS.ServiceLayer
{
    static class Support
    {
        internal static void GetExceptionMessages(Exception ex, StringBuilder TargetSB)
        {
            TargetSB.AppendLine(ex.Message);
            if (ex.InnerException != null)
                GetExceptionMessages(ex.InnerException, TargetSB);
        }
    }
}
