/*
 * Wraps the shapefile reader from NetTopologySuite.IO.Esri in a record-by-record interface. The
 * constructor opens the .shp and .dbf streams with CP1250 text and takes a snapshot of the column
 * layout into DbaseHeader and the shape type into ShapeHeader. Read advances to the next record,
 * after which Geometry and GetValues reflect that record. Dispose releases the underlying reader.
 */
using System;
using System.IO;
using System.Linq;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Shapefiles.Readers;

namespace Solvelin.NetTopologySuiteContribSL.IO
{
    /// <summary>
    /// Reads a shapefile record by record (NetTopologySuite.IO.Esri.Shapefile underneath). Column 0
    /// is the geometry, columns 1.. the dBase fields; GetValues gives the field values only, text
    /// as CP1250 bytes.
    /// </summary>
    public class ShapefileDataReader : IDisposable
    {
        private readonly ShapefileReader _Reader;

        public ShapefileDataReader(Stream ShpStream, Stream DbfStream, GeometryFactory Factory)
        {
            // The caller's GeometryFactory builds the geometries, and CP1250 decodes the text
            // fields when they are read.
            _Reader = Shapefile.OpenRead(ShpStream, DbfStream, new ShapefileReaderOptions() { Factory = Factory, Encoding = DbaseEncoding.CP1250 });
            // A one-time snapshot of the columns taken when the file is opened: each field type is
            // cast to a char for DbaseType, and the numeric scale becomes DecimalCount.
            DbaseHeader = new DbaseFileHeader()
            {
                NumRecords = _Reader.RecordCount,
                Fields = _Reader.Fields.Select(f => new DbaseFieldDescriptor()
                {
                    Name = f.Name,
                    DbaseType = (char)f.FieldType,
                    Length = f.Length,
                    DecimalCount = f.NumericScale
                }).ToArray()
            };
            ShapeHeader = new ShapefileHeader() { ShapeType = _Reader.ShapeType };
        }

        public DbaseFileHeader DbaseHeader { get; private set; }

        public ShapefileHeader ShapeHeader { get; private set; }

        public int RecordCount { get { return _Reader.RecordCount; } }

        /// <summary>
        /// One more than the dBase field count, because column 0 is the geometry.
        /// </summary>
        public int FieldCount { get { return DbaseHeader.Fields.Length + 1; } }

        public Geometry Geometry { get { return _Reader.Geometry; } }

        public bool Read()
        {
            return _Reader.Read();
        }

        public string GetName(int Index)
        {
            // Index 0 is the geometry column, and index i names field i − 1; with fields A and B,
            // index 2 gives "B".
            return Index == 0 ? "Geometry" : DbaseHeader.Fields[Index - 1].Name;
        }

        /// <summary>
        /// Copies the field values of the current record (not the geometry) into the array.
        /// </summary>
        public int GetValues(object[] Values)
        {
            // Copies at most as many values as both the array and the record hold: an array of 3
            // with 5 fields receives fields 0 to 2. Values[i] holds field i, one position lower
            // than its column index in GetName.
            int count = Math.Min(Values.Length, _Reader.Fields.Count);
            for (int i = 0; i < count; i++)
            {
                object value = _Reader.Fields[i].Value;
                // Strings are re-encoded into CP1250 byte arrays, and other values are passed
                // through unchanged.
                Values[i] = value is string ? DbaseEncoding.CP1250.GetBytes((string)value) : value;
            }
            return count;
        }

        public void Dispose()
        {
            _Reader.Dispose();
        }
    }
}
