using Solvelin.WebGIS.Kernel.General;
using System.Xml.Linq;

namespace Solvelin.WebGIS.Kernel.Project.Extensions
{
    static public class CopyrightExt
    {
        internal static XElement ToXElement(this CopyrightUnit Copyright)
        {
            XElement tResult = new XElement("Copyright");

            tResult.Add(new XAttribute("Value", string.Join(Copyright.Separator, Copyright.Values)));

            // A ";" separator gets no attribute; values "A","B" with "|" give Value="A|B" and
            // Separator="|".
            if (Copyright.Separator != ";")
            {
                tResult.Add(new XAttribute("Separator", Copyright.Separator));
            }

            return tResult;
        }
    }
}
