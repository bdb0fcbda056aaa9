/*
 * Turns a boolean binding value into a font weight, bold for true and normal for false; converting
 * back always yields false whatever the input.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Solvelin.WebGIS.Kernel.MapManagement
{
    public class ActivityToHighlightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-bool value makes this cast throw, so the bound source must be a bool.
            if ((bool)value)
                return FontWeights.Bold;
            else
                return FontWeights.Normal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return false;
        }
    }
}
