/*
 * WPF converters that bind an enum value to a bool, with the converter parameter naming the enum
 * member. EnumToBoolConverter gives true when the value equals that member. On the way back it
 * yields the member for true and DependencyProperty.UnsetValue for false, so that no value is
 * written. EnumToBoolConverterRec inverts both directions.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Solvelin.WPFTools.Converters
{

    public class EnumToBoolConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
        {
            // Parses the parameter against the runtime type of value, so value must be a non-null
            // enum and the parameter one of its member names.
            Enum obj = (Enum)Enum.Parse(value.GetType(), (string)parameter);
            return ((Enum)value).Equals(obj);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            if (value.Equals(true))
                return Enum.Parse(targetType, (string)parameter);
            return DependencyProperty.UnsetValue;
        }

    }


    public class EnumToBoolConverterRec : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
        {
            Enum obj = (Enum)Enum.Parse(value.GetType(), (string)parameter);
            return !((Enum)value).Equals(obj);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            // True here means "not this member", which names no particular value, so nothing is
            // written back. False maps back to the named member.
            if (value.Equals(true))
                return DependencyProperty.UnsetValue;
            return Enum.Parse(targetType, (string)parameter);
        }

    }
}
