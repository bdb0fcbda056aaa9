/*
 * Holds toolbars until a GIS kernel is set, then registers them with its ToolbarManager; after
 * that, new toolbars go straight to the manager.
 */
using System.Collections.Generic;
using Solvelin.WPFTools;
using Solvelin.WebGIS.Kernel.Interfaces;
using Solvelin.Toolbar;

namespace Solvelin.Ruian.Support
{
    public class ToolbarHandler
    {
        private IGISKernel _GISKernel;
        private List<Solvelin.Toolbar.Toolbar> _Toolbars = new List<Solvelin.Toolbar.Toolbar>();

        public void AddToolbar(Solvelin.Toolbar.Toolbar cToolbar)
        {
            if (_GISKernel == null)
            {
                _Toolbars.Add(cToolbar);
            }
            else
            {
                _GISKernel.ToolbarManager.AddToolbar(cToolbar);
            }
        }

        public void SetGISKernel(IGISKernel cGISKernel)
        {
            _GISKernel = cGISKernel;
            // Pending toolbars are registered in the order they were added. The list is then
            // dropped, since AddToolbar no longer uses it once a kernel is set.
            foreach (var _toolbar in _Toolbars)
            {
                _GISKernel.ToolbarManager.AddToolbar(_toolbar);
            }
            _Toolbars = null;
        }
    }
}
