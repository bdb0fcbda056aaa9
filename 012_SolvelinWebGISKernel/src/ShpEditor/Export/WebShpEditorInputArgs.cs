/*
 * Request data contract that carries a request number, the archive name and the shapefile layers
 * to export into that archive.
 */
using Solvelin.WebGIS.Kernel.ShpEditor.Export.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace Solvelin.WebGIS.Kernel.ShpEditor.Export
{
    [DataContract()]
    public class WebShpEditorInputArgs
    {
        [DataMember()]
        public int RequestID { get; set; }
        [DataMember()]
        public string ZipName { get; set; }
        [DataMember()]
        public List<WebShapeFile> SHPCollection { get; set; }
    }
}
