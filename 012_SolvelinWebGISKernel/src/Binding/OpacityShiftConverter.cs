/*
 * Returns the bound value unchanged in both directions; culture, parameter and target type are
 * ignored, so no opacity is shifted.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace Solvelin.WebGIS.Kernel.Binding
{
    public class OpacityShiftConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
