/*
 * Code-behind that loads its XAML, exposes XToolbar so callers can configure it, and hooks that
 * toolbar's event command; unlike BufferToolbarUC, it keeps no ToolbarManager.
 */
using System.Windows.Controls;
using Solvelin.Toolbar;

namespace Solvelin.WebGIS.Kernel.MapDrawManagement.UC
{
    /// <summary>
    /// Geometrické úlohy nad zákresy; DataContext je GeometryTaskManager.
    /// </summary>
    public partial class GeometryTaskControl : UserControl
    {
        public Toolbar.Toolbar Toolbar { get { return XToolbar; } }

        public GeometryTaskControl()
        {
            InitializeComponent();
            General.ToolbarCommandHelper.HookEventCommand(this, XToolbar);
        }
    }
}
