/*
 * Maps a bound boolean onto TextWrapping for WPF bindings; the reverse direction always returns
 * false.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace Solvelin.WebGIS.Kernel.Binding
{
    public class BoolToTextWrappingConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // True gives Wrap, false NoWrap; null or non-boolean input makes the cast throw.
            return (bool)value == true ? TextWrapping.Wrap : TextWrapping.NoWrap;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return false;
        }
    }
}
