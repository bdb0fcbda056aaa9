using System;
using System.Xml.Linq;

namespace Solvelin.WebGIS.Kernel.Interfaces
{
    /// <summary>
    /// Definiuje obiekt służący do zarządzania zachowaniem projektu webGIS w ramach środowiska.
    /// </summary>
    public interface IProjectManager
    {
        /// <summary>
        /// Określa nazwę obecnego projektu.
        /// </summary>
        string ProjectName { get; set; }

        /// <summary>
        /// Określa lokację bieżącego projektu.
        /// </summary>
        string ProjectLocation { get; set; }

        /// <summary>
        /// Określa, czy dany projekt jest ustawiony lokalnie czy ściągany z repozytorium serwerowego.
        /// </summary>
        bool IsLocal { get; }


        /// <summary>
        /// Określa rozszerzenie nazwy projektów webGIS.
        /// </summary>
        string ProjectFileExtension { get; }

        /// <summary>
        /// Wczytuje bieżąco ładowany projekt.
        /// </summary>
        void ReadProject();

        /// <summary>
        /// Wczytuje definicję projektu webGIS zdefiniowaną w zewnętrznym pliku.
        /// </summary>
        /// <param name="ProjectName">
        /// Nazwa projektu.
        /// </param>
        /// <param name="cUri">
        /// Lokalizacja projektu.
        /// </param>
        void ReadProject(string ProjectName, string cUri);

        /// <summary>
        /// Wczytuje definicję projektu webGIS ze źródła.
        /// </summary>
        /// <param name="Source">
        /// Określa źródło, z którego ma zostać wczytany definicja projektu w środowisku.
        /// </param>
        /// <param name="ProjectName">
        /// Określa nazwę danego projektu.
        /// </param>
        /// <param name="cProjectLocation">
        /// Określa lokalizację projektu.
        /// </param>
        void ReadProject(XDocument Source, string ProjectName, string cProjectLocation);

        /// <summary>
        /// Wczytuje definicję projektu webGIS ze źródła.
        /// </summary>
        /// <param name="Source">
        /// Określa źródło, z którego ma zostać wczytany definicja projektu w środowisku.
        /// </param>
        /// <param name="ProjectName">
        /// Określa nazwę danego projektu.
        /// </param>
        /// <param name="cProjectLocation">
        /// Określa lokalizację projektu.
        /// </param>
        /// <param name="SetActiveMap">
        /// Określa, czy aktywować widok mapy po wczytaniu projektu.
        /// </param>
        void ReadProject(XDocument Source, string ProjectName, string cProjectLocation, bool SetActiveMap);

        /// <summary>
        /// Tworzy plik będący fizyczną reprezentacją projektu.
        /// </summary>
        XDocument CreateProjectDoc();

        /// <summary>
        /// Tworzy kopię projektu definiowaną przez bundle binarny.
        /// </summary>
        /// <returns>
        /// Bundle.
        /// </returns>
        byte[] CreateProjectSource();

        /// <summary>
        /// Określa bieżącą nazwę aplikacji WebGIS.
        /// </summary>
        string AppName { get; set; }

        /// <summary>
        /// Zdarzenie wywoływane w sytuacjach gdy projekt nie został prawidłowo załadowany.
        /// </summary>
        event EventHandler<ProjectLoadEventArgs> ProjectLoadFailed;

        /// <summary>
        /// Zdarzenie wywoływane w sytuacjach gdy projekt został prawidłowo załadowany.
        /// </summary>
        event EventHandler<ProjectLoadEventArgs> ProjectLoaded;

        /// <summary>
        /// Dostarcza identyfikator aktywnego widoku mapy.
        /// </summary>
        string ActiveMapID { get; }
    }
}
