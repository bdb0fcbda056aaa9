using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Solvelin.WebGIS.Kernel.General
{
    /// <summary>
    /// Copyright vrstvy nebo zdroje: seznam hodnot bez opakování a oddělovač pro výpis do textu
    /// (jako XCopyright projektu).
    /// </summary>
    public class CopyrightUnit
    {
        public ObservableCollection<string> Values { get; private set; }

        public string Separator { get; set; }

        /// <summary>
        /// Hodnoty jako text spojený oddělovačem
        /// </summary>
        public string ValuesAsString
        {
            get { return string.Join(Separator, Values); }
        }

        public CopyrightUnit()
        {
            Values = new ObservableCollection<string>();
            Separator = ";";
        }

        public CopyrightUnit(string cValues) : this(cValues, ";")
        {
        }

        public CopyrightUnit(string cValues, string cSeparator) : this()
        {
            Separator = cSeparator;
            Update(cValues);
        }

        public CopyrightUnit(ObservableCollection<string> cValues) : this()
        {
            Update(cValues);
        }

        /// <summary>
        /// Přidá hodnotu, pokud v copyrightu ještě není
        /// </summary>
        public void AddValue(string cValue)
        {
            if (!string.IsNullOrWhiteSpace(cValue) && !Values.Contains(cValue))
            {
                Values.Add(cValue);
            }
        }

        /// <summary>
        /// Nahradí hodnoty hodnotami z textu rozděleného oddělovačem
        /// </summary>
        public void Update(string cValues)
        {
            Update(string.IsNullOrEmpty(cValues) ? new string[0] : cValues.Split(Separator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// Nahradí hodnoty zadanými hodnotami
        /// </summary>
        public void Update(IEnumerable<string> cValues)
        {
            var values = new List<string>(cValues ?? new string[0]);
            Values.Clear();
            foreach (var val in values)
            {
                AddValue(val);
            }
        }

        public CopyrightUnit Clone()
        {
            return new CopyrightUnit(new ObservableCollection<string>(Values)) { Separator = Separator };
        }

        public override string ToString()
        {
            return ValuesAsString;
        }
    }
}
