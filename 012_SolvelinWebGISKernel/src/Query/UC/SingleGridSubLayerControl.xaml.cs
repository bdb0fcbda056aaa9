/*
 * Shows one sublayer at a time: a picker lists every sublayer of the MapQueryOutput, the chosen
 * one fills a single table, and a double click on a row sends that feature to the map.
 */
using System.Linq;
using System.Windows.Controls;
using Solvelin.WebGIS.Kernel.Map.Query;
using Solvelin.WebGIS.Kernel.Query.QueryPresenter;

namespace Solvelin.WebGIS.Kernel.Query.UC
{
    /// <summary>
    /// Výsledky dotazu jedné vybrané podvrstvy v jedné tabulce. DataContext je MapQueryOutput.
    /// </summary>
    public partial class SingleGridSubLayerControl : UserControl
    {
        public SingleGridSubLayerControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Nabídne podvrstvy výstupu a ukáže první.
        /// </summary>
        public void UpdateView()
        {
            // Nothing here calls UpdateView when the data context changes, so the caller must call
            // it.
            SubLayerPicker.ItemsSource = QueryOutputViewHelper.SubLayers(DataContext as MapQueryOutput).ToList();
            // Selecting the first sublayer raises SelectionChanged, which fills the table.
            SubLayerPicker.SelectedIndex = SubLayerPicker.Items.Count > 0 ? 0 : -1;
        }

        private void SubLayerPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            QueryOutputViewHelper.FillGrid(FeatureGrid, SubLayerPicker.SelectedItem as SubLayerQueryOutput);
        }

        private void FeatureGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            QueryOutputViewHelper.Feedback(SubLayerPicker.SelectedItem as SubLayerQueryOutput, FeatureGrid.SelectedItem as OutputFeature);
        }
    }
}
