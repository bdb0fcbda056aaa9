using System.Windows.Controls;
using Solvelin.Toolbar;

namespace Solvelin.WebGIS.Kernel.MapDrawManagement.UC
{
    /// <summary>
    /// Nastavení editace zákresů (přichytávání, výsledky úloh); DataContext je MapDrawManager.
    /// </summary>
    public partial class ToolbarSettingsControl : UserControl
    {

        public ToolbarSettingsControl()
        {
            InitializeComponent();
        }
    }
}
