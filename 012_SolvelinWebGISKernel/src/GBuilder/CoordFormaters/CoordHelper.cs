using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Solvelin.WebGIS.Kernel.GBuilder.CoordFormaters
{
    public static class CoordHelper
    {
        /// <summary>
        /// Převede double na string v plovoucí desetinné čárce pomocí zadaného Formatu
        /// </summary>
        /// <param name="Value">Hodnota</param>
        /// <param name="Format">Formát Stringu</param>
        /// <returns>převedený string</returns>
        public static string ToDegMin(this double Value, string Format)
        {
            int d;
            double m;
            ToDegMin(Value, out d, out m);

            return string.Format(CultureInfo.InvariantCulture, Format, d, m);
        }
        /// <summary>
        /// Převede double na Degree (Degree) a Minutes (Minutes). Znaménko jsou v obou hodnotách
        /// </summary>
        /// <param name="Value">Hodnota</param>
        /// <param name="Degrees">Degree</param>
        /// <param name="Minutes">Minutes</param>
        public static void ToDegMin(this double Value, out int Degrees, out double Minutes)
        {
            Degrees = Truncate(Value);
            Minutes = (Value - Degrees) * 60;
        }
        /// <summary>
        /// Převede double na string v plovoucí desetinné čárce pomocí zadaného Formatu
        /// </summary>
        /// <param name="Value">Hodnota</param>
        /// <param name="Format">Formát Stringu</param>
        /// <returns>převedený string</returns>
        public static string ToDegMinSec(this double Value, string Format)
        {
            int d, m;
            double s;
            ToDegMinSec(Value, out d, out m, out s);

            return string.Format(CultureInfo.InvariantCulture, Format, d, m, s);
        }
        /// <summary>
        /// Converts double to Degrees (Degree), Minutes (Minutes) and Seconds (Seconds). Sign is stored in all values.
        /// </summary>
        /// <param name="Value">Hodnota</param>
        /// <param name="Degrees">Degree</param>
        /// <param name="Minutes">Minutes</param>
        /// <param name="Seconds">Seconds</param>
        public static void ToDegMinSec(this double Value, out int Degrees, out int Minutes, out double Seconds)
        {
            Degrees = Truncate(Value);
            double floating = (Value - Degrees) * 60;

            Minutes = Truncate(floating);
            Seconds = (floating - Minutes) * 60;
        }
        /// <summary>
        /// Metoda ořízne desetinnou část směrem k nule.
        /// </summary>
        /// <param name="Value">Hodnota</param>
        /// <returns>Degrees</returns>
        private static int Truncate(double Value)
        {
            if (Value < 0)
            {
                return (int)Math.Ceiling(Value);
            }
            else
            {
                return (int)Math.Floor(Value);
            }
        }
        /// <summary>
        /// Metoda převádí string parsuje na int
        /// </summary>
        /// <param name="Value">Hodnota String</param>
        /// <returns>zaokrouhlená hodnota nebo NaN</returns>
        public static double TryParseInt(string Value)
        {
            double val = double.NaN;

            if (double.TryParse(Value.Replace(",", "."), NumberStyles.Number, CultureInfo.InvariantCulture, out val))
            {
                return Math.Round(val);
            }

            return double.NaN;
        }
        /// <summary>
        /// Metoda převádí string parsuje na double
        /// </summary>
        /// <param name="Value">Hodnota String</param>
        /// <returns>hodnota nebo NaN</returns>
        public static double TryParseDouble(string Value)
        {
            double val = double.NaN;

            if (double.TryParse(Value.Replace(",", "."), NumberStyles.Number, CultureInfo.InvariantCulture, out val))
            {
                return val;
            }

            return double.NaN;
        }
        /// <summary>
        /// Metoda formátuje Přepočte Value a Regex na double souřadnici
        /// 
        /// tj. Value: 44°15.6333
        /// Regex: @"[°']"
        ///       Result-> 44.2606
        /// </summary>
        /// <param name="Value">Hodnota String</param>
        /// <param name="Regex">Regulární výraz pro parsování</param>
        /// <returns>
        /// hodnota nebo NaN
        /// </returns>
        public static double TryParseDegMin(string Value, Regex Regex)
        {
            double val = double.NaN;
            var strSplit = Regex.Split(Value).Where(s => !string.IsNullOrWhiteSpace(s)).ToArray();

            if (strSplit.Length == 2)
            {
                val = CalculateValues(strSplit);
            }

            return val;
        }
        /// <summary>
        /// Metoda formátuje Přepočte Value a Regex na double souřadnici
        /// 
        /// tj. Value: 44°15'38"
        /// Regex: @"[°'""]"
        ///       Result-> 44.2606
        /// </summary>
        /// <param name="Value">Hodnota String</param>
        /// <param name="Regex">Regulární výraz pro parsování</param>
        /// <returns>
        /// hodnota nebo NaN
        /// </returns>
        public static double TryParseDegMinSec(string Value, Regex Regex)
        {
            double val = double.NaN;
            var strSplit = Regex.Split(Value).Where(s => !string.IsNullOrWhiteSpace(s)).ToArray();

            if (strSplit.Length == 3)
            {
                val = CalculateValues(strSplit);
            }

            return val;
        }

        private static double CalculateValues(IList<string> Values)
        {
            int i = 1;
            double tmp;
            double res = 0.0;

            foreach (string s in Values)
            {
                tmp = TryParseDouble(s);
                if (double.IsNaN(tmp))
                {
                    return double.NaN;
                }
                res = res + tmp / i;
                i *= 60;
            }

            return res;
        }
    }
}
