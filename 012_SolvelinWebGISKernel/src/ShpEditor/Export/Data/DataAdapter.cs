using System.Collections.Generic;
using System.Linq;

namespace Solvelin.WebGIS.Kernel.ShpEditor.Export.Data
{
    /// <summary>
    /// Převody typů sloupců a tvarů mezi editorem, dBase a shapefilem.
    /// </summary>
    public static class DataAdapter
    {
        public enum DataValueType
        {
            Unsupported,
            String,
            Number,
            Date
        }

        /// <summary>
        /// Typ sloupce dBase: C text, N číslo, D datum.
        /// </summary>
        public static char ParseDataType(DataValueType cType)
        {
            switch (cType)
            {
                case DataValueType.Number: return 'N';
                case DataValueType.Date: return 'D';
                default: return 'C';
            }
        }

        public static DataValueType ParseDataType(char cDbaseType)
        {
            switch (char.ToUpperInvariant(cDbaseType))
            {
                case 'C': return DataValueType.String;
                case 'N':
                case 'F': return DataValueType.Number;
                case 'D': return DataValueType.Date;
                default: return DataValueType.Unsupported;
            }
        }

        /// <summary>
        /// Kód tvaru shapefilu: 1 bod, 8 multibod, 3 linie, 5 polygon.
        /// </summary>
        public static int ParseSHPType(GService.GeometryType cType)
        {
            switch (cType)
            {
                case GService.GeometryType.MultiPoint: return 8;
                case GService.GeometryType.Polyline: return 3;
                case GService.GeometryType.Polygon: return 5;
                default: return 1;
            }
        }

        /// <summary>
        /// Přiřadí sloupcům vlastnosti řádku XGraphic, do kterých se zobrazují: čísla N1..N50,
        /// ostatní S1..S50 (v pořadí sloupců); klíč je jméno vlastnosti, hodnota ID sloupce.
        /// </summary>
        public static Dictionary<string, int> LinkFieldsToProperties(XColumnCollection cColumns)
        {
            var result = new Dictionary<string, int>();
            int numbers = 0, strings = 0;
            foreach (DataColumn column in cColumns.Columns)
            {
                if (column.DataType == DataValueType.Number)
                {
                    if (numbers < 50) result.Add("N" + (++numbers), column.ID);
                }
                else if (strings < 50)
                {
                    result.Add("S" + (++strings), column.ID);
                }
            }
            return result;
        }
    }
}
