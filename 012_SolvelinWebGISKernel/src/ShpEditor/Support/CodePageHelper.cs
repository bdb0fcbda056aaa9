using System.Text;
using Solvelin.WPFTools.CodePages;

namespace Solvelin.WebGIS.Kernel.ShpEditor.Support
{
    /// <summary>
    /// Text of the shapefile attribute tables travels as CP1250 bytes (021's CodePageConverter).
    /// </summary>
    public static class CodePageHelper
    {
        public static byte[] ConvertToCP1250(string Value)
        {
            return Encoding.UTF8.GetBytes(Value ?? string.Empty).ConvertCodePage(CPCode.UTF8, CPCode.CP1250);
        }

        public static string ConvertToUTF8String(this byte[] Value)
        {
            return Encoding.UTF8.GetString(Value.ConvertCodePage(CPCode.CP1250, CPCode.UTF8)).TrimEnd('\0', ' ');
        }
    }
}
