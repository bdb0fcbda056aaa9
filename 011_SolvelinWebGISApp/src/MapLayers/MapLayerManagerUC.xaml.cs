/*
 * Code-behind for the map and layer list, which opens a map when a row is double-clicked by
 * calling the view model directly.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Solvelin.WebGIS.App.MapLayers
{
    /// <summary>
    /// Interaction logic for MapLayerManagerUC.xaml
    /// </summary>
    public partial class MapLayerManagerUC : UserControl
    {
        public MapLayerManagerUC()
        {
            InitializeComponent();
        }

        private void StackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Single clicks are ignored; only the second click of a double-click opens the map of
            // the clicked row.
            if (e.ClickCount == 2)
            {
                var vm = (MapLayerManager)this.DataContext;
                vm.MapLayerManagerOpenMap((sender as FrameworkElement).DataContext as MapLayerInfo);
                
            }
        }
    }
}
