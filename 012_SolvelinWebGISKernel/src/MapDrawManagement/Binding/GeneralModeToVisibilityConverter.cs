/*
 * Maps a drawing mode to visibility: the parameter is parsed case-insensitively as a
 * MapDrawManagerGeneralModeEnum value, and the result is Visible only when every bit of it is set
 * in the bound mode. Example: parameter bits 0110 with mode 0111 give Visible, mode 0100 gives
 * Collapsed.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace Solvelin.WebGIS.Kernel.MapDrawManagement.Binding
{
    public class GeneralModeToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            MapDrawManagerGeneralModeEnum isDefinedBy =
               (MapDrawManagerGeneralModeEnum)Enum.Parse(typeof(MapDrawManagerGeneralModeEnum), (string)parameter, true);

            return (((MapDrawManagerGeneralModeEnum)value) & isDefinedBy) == isDefinedBy ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return false;
        }
    }
}
