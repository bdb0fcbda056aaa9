/*
 * Hosts the map query toolbar. XToolbar exists only after the markup loads, so it is handed to
 * HookEventCommand afterwards.
 */
using System.Windows.Controls;

namespace Solvelin.WebGIS.App.Map
{
    public partial class MapQueryToolbar : UserControl
    {
        public Toolbar.Toolbar Toolbar
        {
            get { return this.XToolbar; }
        }

        public MapQueryToolbar()
        {
            InitializeComponent();
            Kernel.General.ToolbarCommandHelper.HookEventCommand(this, XToolbar);
        }
    }
}
