using System;
using System.Globalization;
using System.Windows.Data;

namespace Solvelin.WebGIS.Presentation.Binding
{
    /// <summary>
    /// Converts the percentages to ratio value
    /// </summary>
    public class PreviewRatioConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToDouble(value) / 100.0;
        }

        /// <summary>
        /// Converts the value to percentages
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToDouble(value) * 100.0;
        }
    }
}
