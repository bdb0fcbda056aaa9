/*
 * Gives attribute lookup by local name, ignoring case and namespace, and conversion of an
 * attribute value to a double.
 */
using System;
using System.Xml.Linq;
using System.Linq;
using System.Globalization;

namespace Solvelin.WebGIS.ServiceLayer
{
    static class XmlSupport
    {
        public static XAttribute FindAttribute(XElement cElement, string cAttributeName)
        {
            return cElement.Attributes().Where(x => x.Name.LocalName.Equals(cAttributeName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
        }

        public static double GetAttrValueAsDouble(XAttribute cAttribute)
        {
            double result = double.NaN;

            if (cAttribute != null)
            {
                // A missing attribute gives NaN, but an unparsable value leaves TryParse's 0.
                // Thousands separators are accepted: "1,234.5" gives 1234.5. Exponents are not:
                // "1e3" gives 0.
                double.TryParse(cAttribute.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out result);
                return result;
            }

            return result;
        }

    }
}
