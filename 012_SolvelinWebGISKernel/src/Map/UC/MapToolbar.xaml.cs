/*
 * Hosts the horizontal toolbar of the map tools (zoom in, zoom out, pan) over the active map,
 * its DataContext, and exposes it through Toolbar.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Solvelin.Toolbar;

namespace Solvelin.WebGIS.Kernel.Map.UC
{
    public partial class MapToolbar : UserControl
    {
        public Toolbar.Toolbar Toolbar
        {
            get { return this.XToolbar; }
        }

        public MapToolbar()
        {
            InitializeComponent();
            General.ToolbarCommandHelper.HookEventCommand(this, XToolbar);
        }
    }
}
