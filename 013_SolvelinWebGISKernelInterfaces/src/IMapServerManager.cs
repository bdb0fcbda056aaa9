using System;
using System.Windows;

namespace Solvelin.WebGIS.Kernel.Interfaces
{
    /// <summary>
    /// Definiuje obiekt służący do zarządzania połączeniami z serwerami map, a w szczególności poszczególnymi serwerami map
    /// usługowo przeznaczonymi.
    /// </summary>
    public interface IMapServerManager
    {
        /// <summary>
        /// Dostarcza token dla danego serwera mapowego na podstawie adresu.
        /// </summary>
        /// <param name="capServiceUrl">
        /// Wskaźnik lokalizacji usługi mapowej.
        /// </param>
        /// <param name="cToken">
        /// Odpowiadający za dostęp token.
        /// </param>
        /// <param name="cServerID">
        /// Nr porządkowy w serwerze.
        /// </param>
        void GetMapServiceToken(string capServiceUrl, out string cToken, out int cServerID);

        /// <summary>
        /// Inicjalizacja managera map serwerów.
        /// </summary>
        void Initialize(string cLoginToken);

        /// <summary>
        /// Zdarzenie generowane w sytuacji zakończenia inicjalizacji
        /// </summary>
        event EventHandler InitializationCompleted;

        /// <summary>
        /// Określa zdarzenie zgłaszane w sytuacjach gdy token zostanie zaktualizowany.
        /// </summary>
        event EventHandler<MapServerManagerTokenEventArgs> TokenUpdated;
    }
}
