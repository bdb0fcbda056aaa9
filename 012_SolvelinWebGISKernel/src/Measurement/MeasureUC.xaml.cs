using System;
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
            // after the tool's own command: a second press of the same tool switches it off
            XToolbar.OnToolbarItemClick += (s, e) => Dispatcher.BeginInvoke(new Action(() =>
            {
                var vm = DataContext as MeasureManager;
                if (vm != null) vm.ToolBoxEventCommand.Execute(null);
            }));
        }
    }
}
