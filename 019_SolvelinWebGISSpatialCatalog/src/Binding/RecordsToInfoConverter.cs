/*
 * WPF binding converter that shows a sequence of Record objects as its element count in text, and
 * shows "?" when the bound value is null; converting back does not restore any records.
 */
using Solvelin.WebGIS.SpatialCatalog.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Solvelin.WebGIS.SpatialCatalog.Binding
{
    public class RecordsToInfoConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {            
            if (value != null)
            {
                // The cast is unchecked, so a non-null value that is not an IEnumerable<Record>
                // throws InvalidCastException; for example, three records give "3".
                return ((IEnumerable<Record>)value).Count().ToString();
            }
            return "?";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return false;            
        }
    }
}
