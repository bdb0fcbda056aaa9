/*
 * Serializable name, value, type and precision of one attribute, which the export code turns into
 * a typed attribute value.
 */
using System.Runtime.Serialization;

namespace Solvelin.WebGIS.Kernel.ShpEditor.Export.Data
{
    [DataContract]
    public class WebAttribute
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Value { get; set; }
        [DataMember]
        public DataAdapter.DataValueType Type { get; set; }
        [DataMember]
        public int Precision { get; set; }
    }
}
