/*
 * Serializable shapefile export payload: a name, its dBase field descriptors and its features.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Solvelin.WebGIS.Kernel.ShpEditor.Export.Data
{
    [DataContract]
    public class WebShapeFile
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public IList<WebDbaseFieldDescriptor> Fields { get; set; }
        [DataMember]
        public IList<WebFeature> Features { get; set; }
    }
}
