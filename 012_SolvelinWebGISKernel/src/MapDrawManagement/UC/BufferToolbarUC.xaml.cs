/*
 * Code-behind of a toolbar view: after the XAML loads, it registers XToolbar with a ToolbarManager
 * of its own and hooks that toolbar's event command through ToolbarCommandHelper.
 */
using System.Windows.Controls;
using Solvelin.Toolbar;

namespace Solvelin.WebGIS.Kernel.MapDrawManagement.UC
{
    /// <summary>
    /// Obalová zóna zákresů; DataContext je GeometryTaskManager.
    /// </summary>
    public partial class BufferToolbarUC : UserControl
    {
        public ToolbarManager ToolbarManager { get; private set; }

        public BufferToolbarUC()
        {
            InitializeComponent();
            ToolbarManager = new ToolbarManager();
            ToolbarManager.AddToolbar(XToolbar);
            General.ToolbarCommandHelper.HookEventCommand(this, XToolbar);
        }
    }
}
