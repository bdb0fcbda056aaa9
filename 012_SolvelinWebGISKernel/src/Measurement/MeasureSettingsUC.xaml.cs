using System.Windows.Controls;

namespace Solvelin.WebGIS.Kernel.Measurement
{
    /// <summary>
    /// Jednotky měření; DataContext je MeasureSettingsManager.
    /// </summary>
    public partial class MeasureSettingsUC : UserControl
    {
        public MeasureSettingsUC()
        {
            InitializeComponent();
        }
    }
}
