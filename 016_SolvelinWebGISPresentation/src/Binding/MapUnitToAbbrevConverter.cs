/*
 * Turns a ScaleLine unit into the short label shown next to the scale bar; the binding is one-way
 * in practice, since ConvertBack ignores its input.
 */
using ESRI.ArcGIS.Client.Toolkit;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Solvelin.WebGIS.Presentation.Binding
{
    /// <summary>
    /// Values for unit abbreviation
    /// </summary>
    public class MapUnitToAbbrevConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing throws for null or for a value of any other type, so the bound source must
            // be a ScaleLineUnit.
            ScaleLine.ScaleLineUnit pUnit = (ScaleLine.ScaleLineUnit)value;
            switch (pUnit)
            {
                case ScaleLine.ScaleLineUnit.Centimeters:
                    return "cm";
                case ScaleLine.ScaleLineUnit.Decimeters:
                    return "dcm";
                case ScaleLine.ScaleLineUnit.DecimalDegrees:
                    return "°";
                // Undefined, and any unit not listed below, returns the enum value itself instead
                // of a string, so the display falls back to the member's name.
                case ScaleLine.ScaleLineUnit.Undefined:
                    return value;
                case ScaleLine.ScaleLineUnit.Feet:
                    return "ft";
                case ScaleLine.ScaleLineUnit.Miles:
                    return "mi";
                case ScaleLine.ScaleLineUnit.NauticalMiles:
                    return "nmi";
                case ScaleLine.ScaleLineUnit.Inches:
                    return "in";
                case ScaleLine.ScaleLineUnit.Kilometers:
                    return "km";
                case ScaleLine.ScaleLineUnit.Meters:
                    return "m";
                case ScaleLine.ScaleLineUnit.Millimeters:
                    return "mm";
                case ScaleLine.ScaleLineUnit.Yards:
                    return "yd";
                default:
                    return value;
            }
        }

        /// <summary>
        /// Always returns Undefined whatever the text, so edits in the target cannot set a real
        /// unit.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ScaleLine.ScaleLineUnit.Undefined;
        }
    }
}
