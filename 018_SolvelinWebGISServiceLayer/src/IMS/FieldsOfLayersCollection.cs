/*
 * Holds field definitions for map layers. IMSField keeps a field's short name, database name and
 * length, and turns an integer type code into a client FieldType; FieldsOfLayersCollection groups
 * the fields of one layer in a list that can be replaced.
 */
using System;
using System.Collections.Generic;
using FieldType = ESRI.ArcGIS.Client.Field.FieldType;

namespace Solvelin.WebGIS.ServiceLayer.IMS
{
    public class IMSField
    {
        public string Name { get; private set; }
        public string DBName { get; private set; }
        public FieldType Type { get; private set; }
        public int Length { get; private set; }

        public IMSField(string Name, string DBName, int Type, int Length)
        {
            this.Name = Name;
            this.DBName = DBName;
            this.Length = Length;
            // Only the codes listed below map to a specific type. Any other value, including other
            // negative ones, gives Unknown rather than throwing.
            switch (Type)
            {
                case 4:
                    this.Type = FieldType.Integer;
                    break;
                case 5:
                    this.Type = FieldType.SmallInteger;
                    break;
                case 6:
                    this.Type = FieldType.Single;
                    break;
                case 8:
                    this.Type = FieldType.Double;
                    break;
                case 12:
                    this.Type = FieldType.String;
                    break;
                case 91:
                    this.Type = FieldType.Date;
                    break;
                case -99:
                    this.Type = FieldType.Geometry;
                    break;
                case -98:
                    this.Type = FieldType.OID;
                    break;
                default:
                    this.Type = FieldType.Unknown;
                    break;
            }
        }
    }

    public class FieldsOfLayersCollection
    {
        /// <summary>
        /// Starts as an empty list, so Fields.Add works on a new instance. The setter replaces the
        /// whole list and also accepts null.
        /// </summary>
        private List<IMSField> _Fields = new List<IMSField>();
        public List<IMSField> Fields { get { return _Fields; } set { _Fields = value; } }
    }
}
