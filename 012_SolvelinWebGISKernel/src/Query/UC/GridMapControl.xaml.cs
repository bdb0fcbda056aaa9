/*
 * Shows query results as one read-only table per sublayer under a bold heading, rebuilt whenever
 * the data context changes; a double click on a row sends that feature to the map.
 */
using System.Windows;
using System.Windows.Controls;
using Solvelin.WebGIS.Kernel.Map.Query;
using Solvelin.WebGIS.Kernel.Query.QueryPresenter;

namespace Solvelin.WebGIS.Kernel.Query.UC
{
    /// <summary>
    /// Výsledky dotazu jako tabulka pro každou podvrstvu; dvojklik na řádek je zpětná vazba na prvek.
    /// DataContext je MapQueryOutput.
    /// </summary>
    public partial class GridMapControl : UserControl
    {
        public GridMapControl()
        {
            InitializeComponent();
            DataContextChanged += (s, e) => UpdateView();
        }

        private void UpdateView()
        {
            LayoutRoot.Children.Clear();
            foreach (SubLayerQueryOutput output in QueryOutputViewHelper.SubLayers(DataContext as MapQueryOutput))
            {
                LayoutRoot.Children.Add(new TextBlock() { Text = output.SubLayer.LayerName, FontWeight = FontWeights.Bold, Margin = new Thickness(2, 6, 2, 2) });
                // Tag keeps the sublayer output so the shared double-click handler knows which
                // sublayer the table belongs to; each table is at most 300 high.
                var grid = new DataGrid() { AutoGenerateColumns = false, IsReadOnly = true, MaxHeight = 300, Tag = output };
                grid.MouseDoubleClick += Grid_MouseDoubleClick;
                QueryOutputViewHelper.FillGrid(grid, output);
                LayoutRoot.Children.Add(grid);
            }
        }

        private void Grid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var grid = (DataGrid)sender;
            // If no row is selected, the handler passes null and Feedback does nothing.
            QueryOutputViewHelper.Feedback(grid.Tag as SubLayerQueryOutput, grid.SelectedItem as OutputFeature);
        }
    }
}
