/*
 * Code-behind for the catalog view, whose DataContext must be a SpatialCatalogM. Clicking a text
 * block tagged "record" zooms the map to that record, and pressing Return in the search box starts
 * a query with the typed text.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Solvelin.WebGIS.SpatialCatalog.Models;

namespace Solvelin.WebGIS.SpatialCatalog
{
    public partial class SpatialCatalogUC : System.Windows.Controls.UserControl
    {

        public SpatialCatalogUC()
        {
            InitializeComponent();
        }

        private void ItemsControl_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.OriginalSource is TextBlock)
            {
                TextBlock pTB = (TextBlock)e.OriginalSource;
                if ((pTB.Tag != null) && pTB.Tag.ToString() == "record")
                {
                    SpatialCatalogM pSC = (SpatialCatalogM)this.DataContext;
                    pSC.UpdateMapExtent((Record)pTB.DataContext);
                }
            }
        }

        private void TextBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                SpatialCatalogM pSC = (SpatialCatalogM)this.DataContext;
                // Pattern is set directly from the box, so the query uses the typed text without
                // relying on the binding having updated.
                pSC.Pattern = ((TextBox)sender).Text;
                pSC.StartSTQuery();
            }
        }
    }
}
