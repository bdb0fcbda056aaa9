/*
 * Serializable description of one dBase field: name, type code, data address, length and decimal
 * count.
 */
namespace Solvelin.WebGIS.Kernel.ShpEditor.Export.Data
{
    using System.Runtime.Serialization;

    [DataContract]
    public class WebDbaseFieldDescriptor
    {
        [DataMember]
        public string Name;
        [DataMember]
        public char DbaseType;
        [DataMember]
        public int DataAddress;
        [DataMember]
        public int Length;
        [DataMember]
        public int DecimalCount;
    }
}
