using Solvelin.Toolbar;

namespace Solvelin.WebGIS.Kernel.Interfaces
{
    /// <summary>
    /// Zawiera definicję posiadaną przez główny kernel WebGIS'a.
    /// </summary>
    public interface IGISKernel
    {
        /// <summary>
        /// Określa instancję danego modułu zarządzającego barami przycisków.
        /// </summary>
        ToolbarManager ToolbarManager { get; }

        /// <summary>
        /// Udostępnia zdefiniowany tutaj interfejs służący do zarządzania mapami.
        /// </summary>
        IMapManager MapManagerProxy { get; }

        /// <summary>
        /// Udostępnia zdefiniowany tutaj interfejs służący do zarządzania rysowaniem obiektów graficznych na mapie.
        /// </summary>
        IMapDrawManager MapDrawManagerProxy { get; }

        /// <summary>
        /// Udostępnia zdefiniowany tutaj interfejs służący do zarządzania projektami w programie.
        /// </summary>
        IProjectManager ProjectManager { get; }

        /// <summary>
        /// Udostępnia zdefiniowany tutaj interfejs służący do zarządzania funkcjami edytora plików SHP.
        /// </summary>
        IShpEditor ShpEditorProxy { get; }

        /// <summary>
        /// Metoda służąca do inicjalizacji Kernela.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Metoda służąca do inicializacji menedżera serwerów map.
        /// </summary>
        /// <param name="Token">
        /// Klucz dostępu do danej usługi.
        /// </param>
        void InitializeMapServerManager(string Token);

        /// <summary>
        /// Pozwala na definicję właściwości danego serwera w menedżerze serwerów.
        /// </summary>
        /// <param name="cName">
        /// Określa nazwę.
        /// </param>
        /// <param name="cUrl">
        /// Określa URL usługi.
        /// </param>
        /// <param name="cDescription">
        /// Określa opis serwera.
        /// </param>
        void AddGISServer(string cName, string cUrl, string cDescription);

    }
}
