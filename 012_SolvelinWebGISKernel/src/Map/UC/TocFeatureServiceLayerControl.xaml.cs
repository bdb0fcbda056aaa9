/*
 * Table-of-contents row control for a service layer. A second click on the layer within 200 ms
 * puts the bound ServiceLayerProxy into name-editing mode; any other click raises
 * OnEnableDragDrop. The name text box leaves editing on Escape, Enter or lost focus, and only
 * Enter explicitly pushes the typed text to its binding source. Clicking the driver toggles the
 * settings box, and a Shift-click on the check box is reworked around its binding.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.ServiceLayer;

namespace Solvelin.WebGIS.Kernel.Map.UC
{
    public partial class TocFeatureServiceLayerControl : UserControl
    {

        /// <summary>
        /// Raised with null event args on every layer click that isn't the second half of a double
        /// click.
        /// </summary>
        public event EventHandler OnEnableDragDrop;

        #region GridLength

        GridLength cLayerSettingsBoxHeightVisible = new GridLength(25);
        GridLength cLayerSettingsBoxHeightCollapsed = new GridLength(0);

        #endregion


        public TocFeatureServiceLayerControl()
        {
            InitializeComponent();
        }

        void DriverVisibility_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            LayerSettingsBox.Visibility = LayerSettingsBox.Visibility == System.Windows.Visibility.Visible ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Starts at DateTime.MinValue, so the very first click gives a huge gap and never counts
        /// as a double click.
        /// </summary>
        private DateTime _LastClick;
        void Layer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            double lstDoubleClick = 0;
            DateTime tempClick = DateTime.Now;
            lstDoubleClick = (tempClick - _LastClick).TotalMilliseconds;
            _LastClick = tempClick;
            // Example: clicks 150 ms apart give 150 and start editing. A gap of 0 or less (clock
            // moved back) falls through to drag-drop.
            if (lstDoubleClick > 0 && lstDoubleClick < 200)
            {
                this.StartNameEditing();
                return;
            }

            if (OnEnableDragDrop != null) OnEnableDragDrop(this, null);
        }

        void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    StopNameEditing(sender, false);
                    break;
                case Key.Enter:
                    StopNameEditing(sender, true);
                    break;
            }
        }

        void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            StopNameEditing(sender, false);
        }

        private void StartNameEditing()
        {
            if (this.DataContext is ServiceLayerProxy)
            {
                ServiceLayerProxy model = (ServiceLayerProxy)this.DataContext;
                model.EditNameMode = true;
            }
        }

        private void StopNameEditing(object sender, Boolean SaveSettings)
        {
            // The cast throws if the sender isn't a FrameworkElement.
            FrameworkElement editor = (FrameworkElement)sender;

            if (editor.DataContext is ServiceLayerProxy)
            {
                if (SaveSettings)
                {
                    // Enter forces the text into the source here; Escape and lost focus only leave
                    // editing.
                    var bindingExpression = editor.GetBindingExpression(TextBox.TextProperty);
                    bindingExpression.UpdateSource();
                }

                // The check above uses the editor's DataContext, but the flag is cleared on this
                // control's own DataContext.
                ServiceLayerProxy model = (ServiceLayerProxy)this.DataContext;
                model.EditNameMode = false;
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            var checkInstance = sender as CheckBox;
            // With Shift held, the binding is saved, replaced by an empty one, IsChecked is
            // flipped, then the saved binding is reattached.
            if (!((Keyboard.Modifiers & ModifierKeys.Shift) == 0))
            {
                var bindingExpression = checkInstance.GetBindingExpression(CheckBox.IsCheckedProperty);
                var oldBingind = bindingExpression.ParentBinding;
                checkInstance.SetBinding(CheckBox.IsCheckedProperty, new System.Windows.Data.Binding());
                checkInstance.IsChecked = !checkInstance.IsChecked;
                checkInstance.SetBinding(CheckBox.IsCheckedProperty, oldBingind);
            }
        }
    }
}
