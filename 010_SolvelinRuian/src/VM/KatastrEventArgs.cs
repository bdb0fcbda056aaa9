using Solvelin.Ruian.Model;

namespace Solvelin.Ruian.VM
{
    /// <summary>
    /// Poskytuje data v okamžku vybrání katastru v listboxu pro předání do VM.
    /// </summary>
    public class KatastrEventArgs : System.EventArgs
    {
        public Katastr Katastr
        {
            get;
            set;
        }
    }
}
