using System;
using System.Globalization;

namespace Solvelin.WebGIS.Kernel.GBuilder.CoordFormaters
{
    /// <summary>
    /// Formátuje hodnotu souřadnice na výstupu i vstupu jako Int ve tvaru 0
    /// </summary>
    public class CfInt : ICoordFormater
    {
        //#### propeties ##########################################
        // private local

        private CultureInfo _CultureInfo { get; set; }

        // implementace interface ICoordFormater
        /// <summary>
        /// Formátovací vypis čísla v daném formátu.
        /// </summary>
        public String Format { get; set; }
        /// <summary>
        /// Informační popis:
        /// 0 
        /// </summary>
        public String Description { get; set; }

        // **** methods ****

        /// <summary>
        /// Stringová podoba čísla
        /// </summary>
        /// <param name="Value">The value.</param>
        public string ValueToString(double Value)
        {
            return Math.Round(Value).ToString(Format, _CultureInfo); ;
        }
        /// <summary>
        /// Převede string na double hodnotu.
        /// </summary>
        /// <param name="Value">The value.</param>
        /// <returns>double</returns>
        public double ValueToDouble(String Value)
        {
            return CoordHelper.TryParseInt(Value);
        }

        public CfInt()
        {
            Description = "0";
            Format = "0";
            _CultureInfo = CultureInfo.InvariantCulture;
        }
    }
}
