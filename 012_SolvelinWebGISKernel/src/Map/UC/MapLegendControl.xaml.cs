/*
 * Shows legend entries only for layers whose LegendEnabled is set. Its button asks the
 * MapLegendManager found in its DataContext to toggle legend visibility.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Solvelin.WebGIS.Kernel.Map.Toc;
using Solvelin.WebGIS.Kernel.Map.Legend;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using System.Windows.Data;
using Solvelin.WPFTools.Commands;

namespace Solvelin.WebGIS.Kernel.Map.UC
{
    public partial class MapLegendControl : UserControl
    {        
        public MapLegendControl()
        {
            InitializeComponent();
        }

        void Layers_Filter(object sender, FilterEventArgs e)
        {
            // Items that are not MapLayerProxy keep the default Accepted value of true and stay
            // listed.
            if (e.Item is MapLayerProxy)
            {
                e.Accepted = ((MapLayerProxy)e.Item).LegendEnabled;
            }
        }

        private void ShowLegends_Click(object sender, RoutedEventArgs e)
        {
            // The DataContext is inherited from the control, so the click does nothing unless a
            // MapLegendManager is set there.
            if (((FrameworkElement)sender).DataContext is MapLegendManager)
            {
                ((MapLegendManager)((FrameworkElement)sender).DataContext).ToggleLegendVisibility();
            }
        }
    }
}
