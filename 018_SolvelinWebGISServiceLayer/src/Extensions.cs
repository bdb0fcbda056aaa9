using System;
using ESRI.ArcGIS.Client.Geometry;
using System.Globalization;

namespace Solvelin.WebGIS.ServiceLayer
{
    static class Extensions
    {
        internal static double ParseDouble(string s, double DefaultValue)
        {
            double result = DefaultValue;
            // Text that is no number gives DefaultValue; commas become dots so "3,5" reads as 3.5.
            if (!double.TryParse(s.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                result = DefaultValue;
            return result;
        }

    }
}
