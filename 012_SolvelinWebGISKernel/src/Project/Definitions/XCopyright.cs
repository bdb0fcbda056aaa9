using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Solvelin.WebGIS.Kernel.Project.Definitions
{
    /// <summary>
    /// Vrstva copyrightu
    /// </summary>
    /// <remarks>Implementace pro evidenci copyrightu v SOLVELIN GIS v2.1. Copyright je nakonfigurován zápisem do korespondující vrstvy v aplikaci ArcGIS.</remarks>
    public class XCopyright
    {
        /// <summary>
        /// Oddělovač při výpisu do textu a textové konstantě
        /// </summary>
        private string _Separator = ";";

        /// <summary>
        /// Hodnoty copyrightu
        /// </summary>
        private ObservableCollection<string> _CopyrightValues = new ObservableCollection<string>();

        /// <summary>
        /// Hodnoty copyrightu
        /// </summary>
        public ObservableCollection<string> CopyrightValues
        {
            get { return _CopyrightValues; }
            set { _CopyrightValues = value; }
        }

        /// <summary>
        /// Konstruktor s prázdným copyrightem
        /// </summary>
        public XCopyright()
        {
        }

        /// <summary>
        /// Konstruktor s nastavením copyrightu z hodnoty projektu - využije se, pokud není pro konstruktor copyrightu (z metody PrintCopyright)
        /// použit specifický copyright.
        /// </summary>
        /// <param name="Values">Copyright z XProject</param>
        public XCopyright(string Values)
        {
            foreach (var val in Values.Split(_Separator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
            {
                AddValue(val);
            }
        }

        public XCopyright(string Values, string Separator)
        {
            foreach (var val in Values.Split(Separator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
            {
                AddValue(val);
            }
        }

        /// <summary>
        /// Konstruktor s hodnotami z pole
        /// </summary>
        /// <param name="Values">Hodnoty copyrightu jako pole</param>
        public XCopyright(IList<string> Values)
        {
            foreach (var val in Values)
            {
                AddValue(val);
            }
        }

        /// <summary>
        /// Přidá hodnotu do copyrightu
        /// </summary>
        /// <param name="Value">Hodnota</param>
        private void AddValue(string Value)
        {
            if (!CopyrightValues.Contains(Value))
            {
                CopyrightValues.Add(Value);
            }
        }

        /// <summary>
        /// Vrátí copyright jako text s tradičním oddělovačem (středník)
        /// </summary>
        /// <returns>Copyright jako text</returns>
        public override string ToString()
        {
            return ToString(_Separator);
        }

        /// <summary>
        /// Vrátí copyright jako text s určeným oddělovačem
        /// </summary>
        /// <param name="Separator">Oddělovač</param>
        /// <returns>Copyright jako text</returns>
        public string ToString(string Separator)
        {
            return string.Join(Separator, CopyrightValues);
        }

        /// <summary>
        /// Vytvoří kopii copyrightu
        /// </summary>
        /// <returns>Obsahově totožný copyright</returns>
        public XCopyright Clone()
        {
            return new XCopyright
            {
                CopyrightValues = new ObservableCollection<string>(CopyrightValues)
            };
        }
    }
}
