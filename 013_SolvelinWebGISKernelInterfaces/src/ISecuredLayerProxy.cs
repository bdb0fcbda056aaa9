using System.Windows;

namespace Solvelin.WebGIS.Kernel.Interfaces
{
    /// <summary>
    /// Definiuje funkcje bezpośredio dostępne dla warstw udostępnianych przez bezpieczne serwery map. Są to warstwy
    /// wymagające autentykacji przed pobieraniem grafiki.
    /// </summary>
    public interface ISecuredLayerProxy
    {
        /// <summary>
        /// Dostarcza url warstwy.
        /// </summary>
        string Url { get; }

        /// <summary>
        /// Klucz dostępu do danej warstwy.
        /// </summary>
        string Token { get; set; }
    }
}
