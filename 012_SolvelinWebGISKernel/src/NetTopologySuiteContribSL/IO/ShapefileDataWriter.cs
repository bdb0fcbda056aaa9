/*
 * Turns NetTopologySuite features into shp, shx and dbf bytes, all built in memory. Write takes
 * the shape type from the first feature that has a geometry and makes dbf fields from Header's
 * descriptors through CreateField. For each feature it then sets the geometry and every field
 * value, converted by ToFieldValue, before writing one record. If Header is not set first, the dbf
 * has no attribute columns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using NetTopologySuite.Features;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Dbf.Fields;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;

namespace Solvelin.NetTopologySuiteContribSL.IO
{
    /// <summary>
    /// Writes features into an in-memory shapefile (NetTopologySuite.IO.Esri.Shapefile underneath):
    /// the shp, shx and dbf bytes. Text values come as CP1250 bytes, dates as yyyyMMdd text.
    /// </summary>
    public class ShapefileDataWriter
    {
        public DbaseFileHeader Header { get; set; }

        public byte[] ShpOutput { get; private set; }
        public byte[] ShxOutput { get; private set; }
        public byte[] DbfOutput { get; private set; }

        /// <summary>
        /// Write reads only Fields from the header; the number of records written comes from the
        /// feature list.
        /// </summary>
        public static DbaseFileHeader GetHeader(DbaseFieldDescriptor[] Fields, int Count)
        {
            return new DbaseFileHeader() { Fields = Fields, NumRecords = Count };
        }

        /// <summary>
        /// The shape type follows the first feature with a geometry.
        /// </summary>
        public void Write(IList<Feature> Features)
        {
            var geometry = Features.Select(f => f.Geometry).FirstOrDefault(g => g != null);
            // If no feature has a geometry, or the list is empty, the file is written as a point
            // shapefile.
            ShapeType type = geometry == null ? ShapeType.Point : Shapefile.GetShapeType(geometry);
            // The same field objects serve every record, and each gets its value again for each
            // feature.
            DbfField[] fields = (Header == null ? new DbaseFieldDescriptor[0] : Header.Fields).Select(CreateField).ToArray();

            using (var shp = new MemoryStream())
            using (var shx = new MemoryStream())
            using (var dbf = new MemoryStream())
            {
                using (var writer = Shapefile.OpenWrite(shp, shx, dbf, null, new ShapefileWriterOptions(type, fields) { Encoding = DbaseEncoding.CP1250 }))
                {
                    foreach (Feature feature in Features)
                    {
                        writer.Geometry = feature.Geometry;
                        foreach (DbfField field in fields)
                        {
                            // A feature without attributes, or without that attribute, writes an
                            // empty value.
                            object value = feature.Attributes != null && feature.Attributes.Exists(field.Name) ? feature.Attributes[field.Name] : null;
                            field.Value = ToFieldValue(field, value);
                        }
                        writer.Write();
                    }
                }
                // The streams are read only after the writer's using block has ended, so anything
                // the writer writes on closing is already in them.
                ShpOutput = shp.ToArray();
                ShxOutput = shx.ToArray();
                DbfOutput = dbf.ToArray();
            }
        }

        private static DbfField CreateField(DbaseFieldDescriptor Descriptor)
        {
            // Type letters are compared in upper case. For example, N with length 12 and no
            // decimals gives an Int64 field, length 6 gives an Int32 field, and 2 decimals give a
            // double field; unknown letters give text.
            switch (char.ToUpperInvariant(Descriptor.DbaseType))
            {
                case 'N':
                    if (Descriptor.DecimalCount > 0)
                        return new DbfNumericDoubleField(Descriptor.Name, Math.Max(Descriptor.Length, 3), Descriptor.DecimalCount);
                    return Descriptor.Length > 9 ? (DbfField)new DbfNumericInt64Field(Descriptor.Name, Descriptor.Length) : new DbfNumericInt32Field(Descriptor.Name, Math.Max(Descriptor.Length, 1));
                case 'F':
                    return new DbfFloatField(Descriptor.Name, Math.Max(Descriptor.Length, 3), Descriptor.DecimalCount);
                case 'D':
                    return new DbfDateField(Descriptor.Name);
                case 'L':
                    return new DbfLogicalField(Descriptor.Name);
                default:
                    return new DbfCharacterField(Descriptor.Name, Math.Max(Descriptor.Length, 1));
            }
        }

        private static object ToFieldValue(DbfField Field, object Value)
        {
            // Null and NaN are both written as empty values.
            if (Value == null || (Value is double && double.IsNaN((double)Value)))
                return null;
            if (Field is DbfCharacterField)
                return Value is byte[] ? DbaseEncoding.CP1250.GetString((byte[])Value) : Convert.ToString(Value, CultureInfo.InvariantCulture);
            if (Field is DbfDateField)
            {
                DateTime date;
                if (Value is DateTime)
                    return Value;
                // Text that is not exactly yyyyMMdd becomes null, so the date is left empty
                // instead of failing.
                return DateTime.TryParseExact(Convert.ToString(Value, CultureInfo.InvariantCulture), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? (object)date : null;
            }
            // Text is parsed with the invariant culture, so a decimal point is expected; text that
            // is not a number throws out of Write.
            if (Field is DbfNumericInt32Field)
                return Convert.ToInt32(Value, CultureInfo.InvariantCulture);
            if (Field is DbfNumericInt64Field)
                return Convert.ToInt64(Value, CultureInfo.InvariantCulture);
            if (Field is DbfNumericDoubleField || Field is DbfFloatField)
                return Convert.ToDouble(Value, CultureInfo.InvariantCulture);
            // Logical fields get the value unchanged.
            return Value;
        }
    }
}
