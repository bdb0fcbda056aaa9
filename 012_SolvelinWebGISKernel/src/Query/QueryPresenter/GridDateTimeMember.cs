/*
 * Turns a date-and-time value into display text and a numeric sort key for a results grid.
 * SetValue(string) tries the parse formats first, then 13-digit epoch milliseconds, and passes any
 * result to SetValue(DateTime). SetValue(DateTime) fills both properties together, so text and
 * sort key always come from the same value.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Solvelin.WebGIS.Kernel.Query.QueryPresenter
{
    /// <summary>
    /// Třída představující datum a čas v DataGridu se zohledněním 
    /// ideální prezentace v gridu a správného třídění.
    /// </summary>
    public class GridDateTimeMember
    {
        #region Members

        /// <summary>
        /// Datum a čas v čitelné podobě
        /// </summary>
        public string DateTimeHx { get; set; }

        /// <summary>
        /// Čas pro třídění
        /// </summary>
        public long DateTimeSort { get; set; }

        /// <summary>
        /// Formáty ze kterých lze zpracovat datum a čas z vstupu
        /// </summary>
        private string[] _DateFormats = { "G", "g", "dd.MM.yyyy HH:mm:ss" };

        /// <summary>
        /// Jak je uveden datum a čas v prezentaci
        /// </summary>
        private string _DateTimeOutputFormat = "dd.MM.yyyy HH:mm:ss";

        /// <summary>
        /// Jak je uveden datum v prezentaci bez času
        /// </summary>
        private string _DateTimeOutputFormatSimple = "dd.MM.yyyy";
        
        /// <summary>
        /// Pattern pro rozpoznání hodnoty jako datum a čas formátu ArcIMS
        /// </summary>
        private Regex _ArcIMSDateTimePattern = new Regex("^[0-9]{13,13}$");

        #endregion

        #region Constructors

        /// <summary>
        /// Konstruktor třídy
        /// </summary>
        public GridDateTimeMember()
        {
            // Until a value parses, the text stays empty and DateTimeSort stays 0.
            this.DateTimeHx = String.Empty;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Metoda pro nastavení hodnot textem
        /// </summary>
        /// <param name="Value">vstupní datum a čas jako text</param>
        public void SetValue(string Value)
        {
            DateTime dtValue = DateTime.MinValue;
            Boolean succes = false;

            // Zkusí se zpracovat jako datum a čas
            if (DateTime.TryParseExact(Value, _DateFormats, new CultureInfo("en-us"), DateTimeStyles.AllowWhiteSpaces, out dtValue))
            {
                succes = true;
            }
            // případně jako formát ArcIMS
            else if (_ArcIMSDateTimePattern.IsMatch(Value))
            {
                // Thirteen digits are read as milliseconds after 1 January 1970; for example,
                // 1000000000000 gives 9 September 2001 01:46:40.
                dtValue = new DateTime(1970, 1, 1).AddMilliseconds(Convert.ToInt64(Value));
                succes = true;
            }

            // Pokud použit některý formát, použije se
            if (succes)
                this.SetValue(dtValue);
        }

        /// <summary>
        /// Metoda pro nastavení hodnot pomocí kalendaře a času
        /// </summary>
        /// <param name="Value">Vstupní datum a čas</param>
        public void SetValue(DateTime Value)
        {
            // The time components are never negative, so the sum is zero only at exact midnight:
            // 05.03.2020 00:00:00 gives "05.03.2020", but one millisecond past midnight gives the
            // full format.
            DateTimeHx = (((Value.Hour + Value.Minute + Value.Second + Value.Millisecond) == 0) ? Value.ToString(_DateTimeOutputFormatSimple) : Value.ToString(_DateTimeOutputFormat));
            // ToFileTime treats the value as local time and gives a UTC count of 100-nanosecond
            // ticks since 1601, so it throws for earlier results.
            DateTimeSort = Value.ToFileTime();
        }
        #endregion

    }
}
