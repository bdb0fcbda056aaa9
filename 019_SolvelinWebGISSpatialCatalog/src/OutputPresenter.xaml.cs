/*
 * Code-behind for the output list: a hovered text block is shown bold until the mouse leaves it,
 * and a left-button release on a grid toggles the selection of the LayerOutput bound to it.
 */
using System.Windows;
using Solvelin.WebGIS.SpatialCatalog.Models;

namespace Solvelin.WebGIS.SpatialCatalog
{
    public partial class OutputPresenter : System.Windows.Controls.UserControl
    {

        public OutputPresenter()
        {
            InitializeComponent();
        }

        private void TextBlock_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Controls.TextBlock pTextBlock = (System.Windows.Controls.TextBlock)sender;
            pTextBlock.FontWeight = FontWeights.Bold;
        }

        private void TextBlock_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Controls.TextBlock pTextBlock = (System.Windows.Controls.TextBlock)sender;
            pTextBlock.FontWeight = FontWeights.Normal;
        }

        private void Grid_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The grid's DataContext is cast to LayerOutput. The IsSelected flag toggled here is
            // what SpatialCatalogM reads to reopen groups after the next query.
            var pLayerOutput = ((FrameworkElement)sender).DataContext as LayerOutput;
            pLayerOutput.IsSelected = (!pLayerOutput.IsSelected);
        }


    }
}
