using Solvelin.WebGIS.Kernel.Interfaces;
using Solvelin.Ruian.VM;

namespace Solvelin.Ruian.Support
{
    /// <summary>
    /// Uchovává globální hodnoty v základním Assembly.
    /// </summary>
    internal static class StaticMembers
    {
        /// <summary>
        /// Handler toolbarů pro předání CISu používaného modulu Ruian.
        /// </summary>
        internal static ToolbarHandler ToolbarHandler = new ToolbarHandler();
        /// <summary>
        /// CIS používaný Modulem Ruian.
        /// </summary>
        internal static IGISKernel GISKernel { get; set; }
        /// <summary>
        /// VM manažera module, instance je přiřazena před dalším vpkračováním.
        /// </summary>
        internal static RuianKatastrManagerVM KatastrManager { get; set; }
        /// <summary>
        /// VM manažera module, instance je přiřazena před dalším vpkračováním.
        /// </summary>
        internal static RuianParcelaManagerVM ParcelaManager { get; set; }
    }
}
