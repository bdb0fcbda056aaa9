/*
 * Shows query results as forms and rebuilds everything whenever the data context changes. For each
 * sublayer of the MapQueryOutput it adds a bold heading. For each presented feature it then adds a
 * two-column grid of field names and values from QueryOutputViewHelper.FormRows, followed by a
 * button that sends that feature back to the map through QueryOutputViewHelper.Feedback.
 */
using System.Windows;
using System.Windows.Controls;
using Solvelin.WebGIS.Kernel.Map.Query;
using Solvelin.WebGIS.Kernel.Query.QueryPresenter;

namespace Solvelin.WebGIS.Kernel.Query.UC
{
    /// <summary>
    /// Výsledky dotazu jako formulář: každý prvek s poli a hodnotami a tlačítkem zpětné vazby.
    /// DataContext je MapQueryOutput.
    /// </summary>
    public partial class FormMapControl : UserControl
    {
        public FormMapControl()
        {
            InitializeComponent();
            // Each new data context rebuilds the whole view; a context that is not a
            // MapQueryOutput leaves it empty.
            DataContextChanged += (s, e) => UpdateView();
        }

        private void UpdateView()
        {
            LayoutRoot.Children.Clear();
            foreach (SubLayerQueryOutput output in QueryOutputViewHelper.SubLayers(DataContext as MapQueryOutput))
            {
                LayoutRoot.Children.Add(new TextBlock() { Text = output.SubLayer.LayerName, FontWeight = FontWeights.Bold, Margin = new Thickness(2, 6, 2, 2) });
                foreach (OutputFeature feature in QueryOutputViewHelper.PresentFeatures(output))
                {
                    var form = new Grid() { Margin = new Thickness(6, 2, 2, 6) };
                    // The name column sizes to its text, and the value column takes the rest, with
                    // long values wrapping.
                    form.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                    form.ColumnDefinitions.Add(new ColumnDefinition());
                    int row = 0;
                    foreach (var pair in QueryOutputViewHelper.FormRows(output, feature))
                    {
                        form.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                        var name = new TextBlock() { Text = pair.Key + ":", Margin = new Thickness(0, 0, 6, 0), Foreground = System.Windows.Media.Brushes.Gray };
                        // A missing value shows as empty text.
                        var value = new TextBlock() { Text = pair.Value == null ? string.Empty : pair.Value.ToString(), TextWrapping = TextWrapping.Wrap };
                        Grid.SetRow(name, row);
                        Grid.SetRow(value, row);
                        Grid.SetColumn(value, 1);
                        form.Children.Add(name);
                        form.Children.Add(value);
                        row++;
                    }
                    var show = new Button() { Content = "Ukázat v mapě", HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(6, 0, 0, 0) };
                    // The click handler keeps its own feature and sublayer, so each button targets
                    // the form above it.
                    var target = feature;
                    var source = output;
                    show.Click += (s, e) => QueryOutputViewHelper.Feedback(source, target);
                    LayoutRoot.Children.Add(form);
                    LayoutRoot.Children.Add(show);
                }
            }
        }
    }
}
