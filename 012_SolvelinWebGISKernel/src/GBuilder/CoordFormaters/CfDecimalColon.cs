using System;
using System.Globalization;

namespace Solvelin.WebGIS.Kernel.GBuilder.CoordFormaters
{
    /// <summary>
    /// Formátuje hodnotu souřadnice na výstupu i vstupu jako Decimal ve tvaru 0,000000 Podobně jako CfDecimal ale s oddělovačem ,
    /// </summary>
    public class CfDecimalColon : ICoordFormater
    {
        //#### propeties ##########################################
        // private local

        private CultureInfo _CultureInfo { get; set; }

        // implementace interface ICoordFormater
        /// <summary>
        /// Formátovací vypis čísla v daném formátu.
        /// </summary>
        public string Format { get; set; }
        /// <summary>
        /// Informační popis:
        /// 0,000
        /// </summary>
        public string Description { get; set; }

        // **** methods ****

        /// <summary>
        /// Stringová podoba čísla
        /// </summary>
        /// <param name="Value">The value.</param>
        public string ValueToString(double Value)
        {
            return Value.ToString(Format, _CultureInfo);
        }
        /// <summary>
        /// Převede string na double hodnotu.
        /// </summary>
        /// <param name="Value">The value.</param>
        /// <returns>double</returns>
        public double ValueToDouble(String Value)
        {
            return CoordHelper.TryParseDouble(Value);
        }

        public CfDecimalColon()
        {
            Description = "0,000";
            Format = "0.000000";
            _CultureInfo = new CultureInfo(CultureInfo.InvariantCulture.Name);
            _CultureInfo.NumberFormat = new NumberFormatInfo { NumberDecimalSeparator = "," };
        }
    }
}
