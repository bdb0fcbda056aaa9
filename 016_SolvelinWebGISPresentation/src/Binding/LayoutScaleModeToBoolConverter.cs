/*
 * Binds an enum property to a group of radio buttons, each passing the name of its enum member as
 * the converter parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Solvelin.WebGIS.Presentation.Binding
{
    /// <summary>
    /// Converts Enum <see cref="LayoutScaleMode"/> to bool value of RadioButton selection
    /// </summary>
    public class LayoutScaleModeToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A button is checked when the value's name equals its parameter text, compared
            // case-sensitively.
            return value.ToString() == (string)parameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unchecking yields null rather than a mode.
            if ((bool)value == false)
                return null;
            return Enum.Parse(targetType, (string)parameter);
        }
    }
}
