using System;
using System.Text.RegularExpressions;

namespace Solvelin.WebGIS.Kernel.GBuilder.CoordFormaters
{
    /// <summary>
    /// Formátuje hodnotu souřadnice na výstupu i vstupu jako Degrees Minutes (0°1.0000’)
    /// </summary>
    public class CfDegMin : ICoordFormater
    {
        //#### constants ##########################################

        private Regex _RegexCheck = new Regex(@"^[ ]*[0-9]+[ ]*°[ ]*[0-9]+[,.]?[0-9]*[ ]*'?[ ]*$");
        private Regex _RegexSplit = new Regex(@"[°']");

        //#### propeties ##########################################
        // private local

        // implementace interface ICoordFormater
        /// <summary>
        /// Formátovací vypis čísla v daném formátu.
        /// </summary>
        public string Format { get; set; }
        /// <summary>
        /// Informační popis:
        /// °'
        /// </summary>
        public string Description { get; set; }

        // **** methods ****

        /// <summary>
        /// Stringová podoba čísla
        /// </summary>
        /// <param name="Value">The value.</param>
        public string ValueToString(double Value)
        {
            return Value.ToDegMin("{0}°{1:0.0000}'");
        }
        /// <summary>
        /// Převede string na double hodnotu.
        /// </summary>
        /// <param name="Value">The value.</param>
        /// <returns>double</returns>
        public double ValueToDouble(String Value)
        {
            double val = double.NaN;
            if (_RegexCheck.IsMatch(Value))
            {
                val = CoordHelper.TryParseDegMin(Value, _RegexSplit);
            }

            return val;
        }

        public CfDegMin()
        {
            Description = @"°'";
        }
    }
}
