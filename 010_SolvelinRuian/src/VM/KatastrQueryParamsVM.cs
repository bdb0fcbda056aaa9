using Solvelin.Ruian.Query;
using Solvelin.WPFTools;

namespace Solvelin.Ruian.VM
{
    /// <summary>
    /// Reprezentuje objekt parametrů dotazu pro vyhledávání katastrů.
    /// </summary>
    public class KatastrQueryParamsVM : ViewModelBase
    {
        private string _KatastrDef;
        private int? _KuKod;
        private string _KuNazev;
        private int _Stranka;

        /// <summary>
        /// Vstupní text definující katastr - kód nebo název.
        /// </summary>
        public string KatastrDef
        {
            get { return _KatastrDef; }
            set
            {
                _KatastrDef = value;
                NotifyPropertyChanged("KatastrDef"); 
                ParseKatastrDef();
            }
        }

        /// <summary>
        /// Kód katastrálního území. Používá se pouze pro jeden filtr query - KatastrQueryParams
        /// </summary>
        public int? KuKod
        {
            get { return _KuKod; }
            set { _KuKod = value; NotifyPropertyChanged("KuKod"); }
        }

        /// <summary>
        /// Název katastrálního území. Používá se pouze pro jeden filtr query - KatastrQueryParams
        /// </summary>
        public string KuNazev
        {
            get { return _KuNazev; }
            set { _KuNazev = value; NotifyPropertyChanged("KuNazev"); }
        }

        /// <summary>
        /// Určuje aktuální stanu výsledků query.
        /// </summary>
        public int Stranka
        {
            get { return _Stranka; }
            set { _Stranka = value; NotifyPropertyChanged("Stranka"); }
        }

        /// <summary>
        /// Určuje kód nebo název katastru na základě textu z KatastrDef.
        /// </summary>
        private void ParseKatastrDef()
        {
            int _val;

            if (int.TryParse(KatastrDef, out _val) == true)
            {
                KuKod = _val;
                KuNazev = null;
            }
            else
            {
                KuKod = null;
                KuNazev = KatastrDef;
            }
        }

        public KatastrQueryParams ToNativeParams()
        {
            return new KatastrQueryParams()
            {
                KuKod = this.KuKod,
                KuNazev = this.KuNazev,
                Stranka = this.Stranka
            };
        }


    }
}
