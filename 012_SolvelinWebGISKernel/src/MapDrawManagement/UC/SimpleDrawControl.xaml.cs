/*
 * Loads the XAML and exposes its three toolbars so callers can configure them; one
 * ToolbarCommandHelper call hooks all three, and it must follow InitializeComponent because the
 * named toolbars exist only after it.
 */
using System.Windows.Controls;
using Solvelin.Toolbar;

namespace Solvelin.WebGIS.Kernel.MapDrawManagement.UC
{
    /// <summary>
    /// Kreslení, výběr, editace a mazání zákresů; DataContext je MapDrawManager.
    /// </summary>
    public partial class SimpleDrawControl : UserControl
    {
        public Toolbar.Toolbar Toolbar1 { get { return XToolbar1; } }
        public Toolbar.Toolbar Toolbar2 { get { return XToolbar2; } }
        public Toolbar.Toolbar Toolbar3 { get { return XToolbar3; } }

        public SimpleDrawControl()
        {
            InitializeComponent();
            General.ToolbarCommandHelper.HookEventCommand(this, XToolbar1, XToolbar2, XToolbar3);
        }
    }
}
