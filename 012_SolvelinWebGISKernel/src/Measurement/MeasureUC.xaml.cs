/*
 * Code-behind of the measuring view: it loads the XAML, gives XToolbar a ToolbarManager of its own
 * and hooks the toolbar's event command. InitializeComponent must run first, because XToolbar
 * exists only after it.
 */
using System.Windows.Controls;
using Solvelin.Toolbar;

namespace Solvelin.WebGIS.Kernel.Measurement
{
    /// <summary>
    /// Nástroje měření a výsledek; DataContext je MeasureManager.
    /// </summary>
    public partial class MeasureUC : UserControl
    {
        public ToolbarManager ToolbarManager { get; private set; }

        public MeasureUC()
        {
            InitializeComponent();
            ToolbarManager = new ToolbarManager();
            ToolbarManager.AddToolbar(XToolbar);
            General.ToolbarCommandHelper.HookEventCommand(this, XToolbar);
        }
    }
}
