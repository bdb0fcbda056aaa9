using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Solvelin.WebGIS.Kernel.MapManagement;

namespace Solvelin.WebGIS.App.Map
{
    /// <summary>
    /// The maps of the project: create, rename, remove; a click on a map makes it active.
    /// </summary>
    public partial class MapManagerControl : UserControl
    {
        public MapManagerControl()
        {
            InitializeComponent();
        }

        private void Map_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var map = (MapDefinition)((FrameworkElement)sender).DataContext;
            ((MapManager)this.DataContext).SetActiveMap(map.Map);
        }
    }
}
