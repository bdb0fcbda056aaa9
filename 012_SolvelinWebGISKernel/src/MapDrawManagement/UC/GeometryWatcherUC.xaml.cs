using System.Windows.Controls;
using Solvelin.Toolbar;

namespace Solvelin.WebGIS.Kernel.MapDrawManagement.UC
{
    /// <summary>
    /// Měření zákresů při kreslení; DataContext je GeometryWatcher.
    /// </summary>
    public partial class GeometryWatcherUC : UserControl
    {

        public GeometryWatcherUC()
        {
            InitializeComponent();
        }
    }
}
