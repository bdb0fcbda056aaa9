using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace Solvelin.WebGIS.Kernel.Interfaces
{
    /// <summary>
    /// Definiuje obiekt do zarządzania zachowaniem mapy w ramach środowiska.
    /// </summary>
    public interface IMapManager
    {
        /// <summary>
        /// Kolekcja deskryptorów map w ramach obecngo projektu.
        /// </summary>
        ObservableCollection<IMapDescription> MapDescriptions { get; }

        /// <summary>
        /// Określa ustawienie aktualnej mapy.
        /// </summary>
        void SetActiveMap(string MapID);

        /// <summary>
        /// Określa ustawienie aktualnej mapy.
        /// </summary>
        void SetActiveMap(IMapDescription MapDescription);

        /// <summary>
        /// Aktualny obiekt mapy w ramach środowiska.
        /// </summary>
        IMap CurrentMap { get; }

        /// <summary>
        /// Zdarzenie wywoływane w sytuacji, gdy zmieni się okno aktywnej mapy.
        /// </summary>
        event EventHandler<GISKernelMapEventArgs> ActiveMapComponentChanged;

        /// <summary>
        /// Zdarzenie wywoływane w sytuacji, gdy mapa zostanie usunięta.
        /// </summary>
        event EventHandler<GISKernelMapEventArgs> MapRemoved;

        /// <summary>
        /// Określa, czy aktywna jest synchronizacja zasięgów w widokach map.
        /// </summary>
        bool ExtentSynchronization { get; set; }

        /// <summary>
        /// Włacza do aktywnego widoku map zdefinowany preset dla trybu pracy na obrazie mapy.
        /// </summary>
        /// <param name="cMode">
        /// Tryb pracy.
        /// </param>
        /// <param name="cDrawComplete">
        /// Wywoływane w sytuacji, gdy operacja rysowania zostanie zakończona.
        /// </param>
        void SetDrawMode(MapDrawMode cMode, Action<IList<string>> cDrawComplete);

        /// <summary>
        /// Włacza do aktywnego widoku map zdefinowany preset dla trybu pracy na obrazie mapy.
        /// </summary>
        /// <param name="cMode">
        /// Tryb pracy.
        /// </param>
        /// <param name="cDrawBegin">
        /// Wywoływane w sytuacji, gdy operacja rysowania zostanie zainicjalizowana.
        /// </param>
        /// <param name="cDrawComplete">
        /// Wywoływane w sytuacji, gdy operacja rysowania zostanie zakończona.
        /// </param>
        void SetDrawMode(MapDrawMode cMode, Action cDrawBegin, Action<IList<string>> cDrawComplete);
    }
}
