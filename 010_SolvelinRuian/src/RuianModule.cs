/*
 * Starts the RUIAN search in the running program: hands it the GIS kernel, makes the search and
 * its view, and zooms the active map to the definition point of a found area or parcel.
 */
using System.Windows;
using Solvelin.Ruian.Model;
using Solvelin.Ruian.Support;
using Solvelin.Ruian.UC;
using Solvelin.Ruian.VM;
using Solvelin.WebGIS.Kernel.Interfaces;

namespace Solvelin.Ruian
{
    public class RuianModule
    {
        public RuianManagerVM RuianManager { get; private set; }

        public FrameworkElement View { get; private set; }

        public RuianModule(IGISKernel cGISKernel)
        {
            StaticMembers.GISKernel = cGISKernel;
            StaticMembers.ToolbarHandler.SetGISKernel(cGISKernel);
            RuianManager = new RuianManagerVM();
            RuianManager.KatastrManager.ZoomTo += (s, e) => ZoomTo(e.Katastr == null ? null : e.Katastr.DefinicniBod);
            RuianManager.ParcelaManager.ZoomTo += (s, e) => ZoomTo(e.Parcela == null ? null : e.Parcela.DefinicniBod);
            View = new RuianManagerUC() { DataContext = RuianManager };
        }

        private void ZoomTo(DefinicniBod cBod)
        {
            IMap map = StaticMembers.GISKernel.MapManagerProxy.CurrentMap;
            if (cBod != null && map != null)
                map.ZoomToWKTGeometry(cBod.ToWKT(), 1, null);
        }
    }
}
