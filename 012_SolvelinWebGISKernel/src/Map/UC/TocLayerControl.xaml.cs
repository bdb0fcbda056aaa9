/*
 * Code-behind for the table-of-contents row of a general map layer, bound to a MapLayerProxy. On
 * each DataContext change it shows the command group that fits the proxy type and hides the layer
 * zoom for shapefiles. A second click within 200 ms turns on the proxy's EditNameMode instead of
 * raising OnEnableDragDrop. The name TextBox ends editing on Return, Escape or loss of focus.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;

namespace Solvelin.WebGIS.Kernel.Map.UC
{
    public partial class TocLayerControl : UserControl
    {
        /// <summary>
        /// Starts at DateTime.MinValue, so the first click never counts as the second of a pair.
        /// </summary>
        private DateTime _LastClick;

        public event EventHandler OnEnableDragDrop;

        public TocLayerControl()
        {
            InitializeComponent();
            // The row offers the commands of its kind of layer: a service layer its source, metadata
            // and refresh; a shapefile its colour, attributes, editing and saving, and its own zoom.
            DataContextChanged += (s, e) =>
            {
                // With a null DataContext, or a proxy of neither type, both command groups
                // collapse and the layer zoom stays visible.
                ServiceCommands.Visibility = DataContext is ServiceLayerProxy ? Visibility.Visible : Visibility.Collapsed;
                ShapefileCommands.Visibility = DataContext is ShapefileLayerProxy ? Visibility.Visible : Visibility.Collapsed;
                LayerZoom.Visibility = DataContext is ShapefileLayerProxy ? Visibility.Collapsed : Visibility.Visible;
            };
        }

        private GridLength cLayerSettingsBoxHeightVisible = new GridLength(25);
        private GridLength cLayerSettingsBoxHeightCollapsed = new GridLength(0);
        private void DriverVisibility_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            LayerSettingsBox.Visibility = LayerSettingsBox.Visibility == System.Windows.Visibility.Visible ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
        }

        private void Layer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            double timeBetweenClick = 0;
            DateTime currentTime = DateTime.Now;
            // Example: a click 150 ms after the last one starts name editing and skips
            // OnEnableDragDrop; a gap of 0 ms or less, as after a clock change, counts as a single
            // click.
            timeBetweenClick = (currentTime - _LastClick).TotalMilliseconds;
            _LastClick = currentTime;

            if (timeBetweenClick > 0 && timeBetweenClick < 200)
            {
                StartNameEditing();
                return;
            }

            if (OnEnableDragDrop != null) { OnEnableDragDrop(this, null); }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    StopNameEditing(sender, true);
                    break;
                case Key.Escape:
                    StopNameEditing(sender, false);
                    break;
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            StopNameEditing(sender, false);
        }

        private void StartNameEditing()
        {
            if (this.DataContext is MapLayerProxy)
            {
                MapLayerProxy cLayerMO = (MapLayerProxy)this.DataContext;
                cLayerMO.EditNameMode = true;
            }
        }

        private void StopNameEditing(object sender, bool SaveSettings)
        {
            FrameworkElement cElem = (FrameworkElement)sender;
            if (cElem.DataContext is MapLayerProxy)
            {
                if (SaveSettings)
                {                    
                    // Only Return pushes the text to the proxy. The Text property must be bound,
                    // as GetBindingExpression returns null otherwise.
                    BindingExpression bindingExpression = cElem.GetBindingExpression(TextBox.TextProperty);
                    bindingExpression.UpdateSource();                                  
                }

                // Editing mode ends on every path that reaches here, whether the text was saved or
                // not.
                MapLayerProxy cLayerMO = (MapLayerProxy)this.DataContext;
                cLayerMO.EditNameMode = false;
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;

            // Any Control key counts; without it the click is left to the checkbox binding alone.
            bool bCheckAll = ((Keyboard.Modifiers & ModifierKeys.Control) > 0);
            if (bCheckAll)
            {
                // The original binding is saved and swapped for an empty binding while IsChecked
                // is flipped, then set again on the checkbox.
                BindingExpression exp = cb.GetBindingExpression(CheckBox.IsCheckedProperty);
                System.Windows.Data.Binding b = exp.ParentBinding;
                cb.SetBinding(CheckBox.IsCheckedProperty, new System.Windows.Data.Binding());
                cb.IsChecked = !cb.IsChecked;
                cb.SetBinding(CheckBox.IsCheckedProperty, b);
            }
        }
    }
}
