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
            // TryParse leaves result at 0 on failure, not DefaultValue; commas become dots so
            // "3,5" reads as 3.5.
            double.TryParse(s.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out result);
            return result;
        }

    }
}
