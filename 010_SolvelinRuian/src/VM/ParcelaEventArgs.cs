using System;
using Solvelin.Ruian.Model;

namespace Solvelin.Ruian.VM
{
    /// <summary>
    /// Poskytuje data v okamžku vybrání parcely v listboxu pro předání do VM.
    /// </summary>
    public class ParcelaEventArgs : EventArgs
    {
        public Parcela Parcela
        {
            get;
            set;
        }
    }
}
