/*
 * Pushes the command-line box's text into its bound source after every key release, rather than
 * waiting for the box to lose focus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Solvelin.WebGIS.SpatialCatalog.WebIO.Definitions;
using Solvelin.WPFTools.Net;

namespace Solvelin.WebGIS.SpatialCatalog
{
    public partial class SpatialCatalogCommandLineUC : System.Windows.Controls.UserControl
    {

        public SpatialCatalogCommandLineUC()
        {
            InitializeComponent();
        }

        private void TextBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            BindingExpression pBinding = ((FrameworkElement)sender).GetBindingExpression(TextBox.TextProperty);
            pBinding.UpdateSource();
        }

    }
}
