using System;
using System.Globalization;
using System.Windows.Data;

namespace Solvelin.WebGIS.Presentation.Binding
{
    /// <summary>
    /// The convert used when binding scale text box to User scale integer property
    /// </summary>
    public class ScaleToStringConverter : IValueConverter
    {
        /// <summary>
        /// Converts the value user scale integer to a string with thousands separator
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Format(CultureInfo.CurrentCulture, "{0:0,0}", value);
        }

        /// <summary>
        /// Converts the text to user scale integer, zero when the text is not a number
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int scale = 0;
            Int32.TryParse((string)value, NumberStyles.Number, CultureInfo.CurrentCulture, out scale);
            return scale;
        }
    }
}
