using Solvelin.WPFTools;

namespace Solvelin.Ruian.VM
{
    /// <summary>
    /// Reprezentuje součást pro filtraci parcel dle druhu číslování.
    /// </summary>
    public class CisDruhCislovani : ViewModelBase
    {
        /// <summary>
        /// Hodnota druhu číslování vstupující do filtru parcel.
        /// </summary>
        public int? Value
        {
            get;
            set;
        }

        /// <summary>
        /// Popisek druhu číslování pro zobrazení v tlačítku - košíku.
        /// </summary>
        public string Description
        {
            get;
            set;
        }
    }
}
