/*
 * Lets the user choose a map scale either by typing a denominator and pressing Enter or by picking
 * from a drop-down list of presets. Both routes end in SetUserScale, which parses the text as an
 * integer and forwards it to the MapProxy found in DataContext. Any other input is ignored without
 * feedback. The presets are filled in the constructor and bound to the list on Loaded, and a hover
 * brush highlights the row under the pointer.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;

namespace Solvelin.WebGIS.Kernel.Map.UC
{
    public partial class ScalePicker : UserControl
    {
        /// <summary>
        /// Shared by every row, and the leave handler restores this brush rather than a row's own
        /// original background.
        /// </summary>
        SolidColorBrush ColorDefault = new SolidColorBrush(Colors.Transparent);
        SolidColorBrush ColorMouseOn = new SolidColorBrush(Colors.LightPink);
                 
        /// <summary>
        /// The list is bound to this observable collection itself, so items added later also appear
        /// in the drop-down.
        /// </summary>
        public ObservableCollection<ScalePickerValue> cScales = new ObservableCollection<ScalePickerValue>();
        
        public ScalePicker()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ScalePicker_Loaded);
            Fill(); 
        }

        //.....................................................................................

        void ScalePicker_Loaded(object sender, RoutedEventArgs e)
        {
            ScaleIndex.ItemsSource = cScales;
        }

        //.....................................................................................

        private void Fill()
        {
            // Values are scale denominators in ascending order; the labels group thousands with
            // spaces only for display.
            cScales.Add(new ScalePickerValue(720, "1 : 720"));
            cScales.Add(new ScalePickerValue(1440, "1 : 1 440"));
            cScales.Add(new ScalePickerValue(2880, "1 : 2 880"));
            cScales.Add(new ScalePickerValue(5000, "1 : 5 000"));
            cScales.Add(new ScalePickerValue(10000, "1 : 10 000"));
            cScales.Add(new ScalePickerValue(25000, "1 : 25 000"));
            cScales.Add(new ScalePickerValue(50000, "1 : 50 000"));
            cScales.Add(new ScalePickerValue(100000, "1 : 100 000"));
            cScales.Add(new ScalePickerValue(200000, "1 : 200 000"));
            cScales.Add(new ScalePickerValue(500000, "1 : 500 000"));            
            // Full Extent is sent as 0, which is passed unchanged to MapProxy.SetUserScale.
            cScales.Add(new ScalePickerValue(0, "Full Extent"));
        }

        //.....................................................................................

        private void Border_MouseEnter(object sender, MouseEventArgs e)
        {
            ((Border)sender).Background = ColorMouseOn;
        }

        //.....................................................................................

        private void Border_MouseLeave(object sender, MouseEventArgs e)
        {
            ((Border)sender).Background = ColorDefault;
        }

        //.....................................................................................

        private void Border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Closes the list first, then turns the preset's Value back into text so it goes
            // through the same parser as typed input.
            ScaleDropDown.Visibility = Visibility.Collapsed;                           
            ScalePickerValue item = ((Border)sender).DataContext as ScalePickerValue;
            SetUserScale(item.Value.ToString());
        }

        //.....................................................................................

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each press on the transparent strip opens or closes the list, and choosing a row
            // also closes it.
            ScaleDropDown.Visibility = ScaleDropDown.Visibility == System.Windows.Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        }

        //.....................................................................................

        private void UserMapScale_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                TextBox UserMapScale = (TextBox)sender;
                // Strips spaces so a number copied from a label parses: "1 440" becomes "1440". A
                // full label such as "1 : 1 440" becomes "1:1440", which fails to parse and
                // changes nothing.
                string UserScaleDef = UserMapScale.Text.Replace(" ", "");

                char cNoBreakSpace = '\u00A0';
                // No-break spaces are removed as well, since grouped numbers may use them in place
                // of ordinary spaces.
                UserScaleDef = UserScaleDef.Replace(cNoBreakSpace.ToString(), "");
                SetUserScale(UserScaleDef);
            }
        }

        //.....................................................................................

        private void SetUserScale(string UserScaleDef)
        {
            int Val;
            // Non-numeric text, values beyond the int range, or a DataContext that is not a
            // MapProxy all fall through without feedback.
            if (int.TryParse(UserScaleDef, out Val) && (this.DataContext is MapProxy))
            {
                ((MapProxy)this.DataContext).SetUserScale(Val);
            }
        }
    }
}
