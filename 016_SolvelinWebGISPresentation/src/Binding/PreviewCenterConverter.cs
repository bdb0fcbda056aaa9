using System;
using System.Globalization;
using System.Windows.Data;

namespace Solvelin.WebGIS.Presentation.Binding
{
    /// <summary>
    /// Converts the window size and vice versa the half of the size
    /// </summary>
    public class PreviewCenterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToDouble(value) / 2.0;
        }

        /// <summary>
        /// Converts the value to value twice
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToDouble(value) * 2.0;
        }
    }
}
