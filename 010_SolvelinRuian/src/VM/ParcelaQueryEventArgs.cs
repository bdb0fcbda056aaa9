using Solvelin.Ruian.Model;
using System;

namespace Solvelin.Ruian.VM
{
    /// <summary>
    /// Poskytuje data v okamžku aktualizace seznamu parcel z dotazu.
    /// </summary>
    public class ParcelaQueryEventArgs : EventArgs
    {
        public ParcelaData Data
        {
            get;
            set;
        }
    }
}
