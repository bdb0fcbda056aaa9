using System;
using Solvelin.Ruian.Model;

namespace Solvelin.Ruian.VM
{
    /// <summary>
    /// Poskytuje data v okamžku aktualizace seznamu katastrů z dotazu.
    /// </summary>
    public class KatastrQueryEventArgs : EventArgs
    {
        public KatastrData Data
        {
            get;
            set;
        }
    }
}
