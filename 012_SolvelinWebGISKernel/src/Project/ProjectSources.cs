using Solvelin.WebGIS.Kernel.Interfaces;
using Solvelin.WebGIS.Kernel.MapManagement;

namespace Solvelin.WebGIS.Kernel.Project
{
    /// <summary>
    /// Skupina zdrojů, ze kterých se tvoří či načítají projekty ( jak pro WPF, tak pro Web)
    /// </summary>
    public class ProjectSources
    {
        #region Konstruktor načítající Stále používané zdroje (Resources)

        public ProjectSources()
        {

        }
        #endregion

        public MapManager MapManager { get; set; }

        /// <summary>
        /// Souhrnný zdroj, obsahuje datové zdroje blokující.
        /// </summary>
        public MapResources.MapResourceManager MapResourceManager { get; set; }
    }
}
