/*
 * Result of an export: the zipped shapefile bytes, the accumulated error text and a message.
 */
using System.Runtime.Serialization;

namespace Solvelin.WebGIS.Kernel.ShpEditor.Export
{
    public class WebShpEditorOutputArgs
    {
        [DataMember()]
        public string Message { get; set; }
        [DataMember()]
        public string ErrMessage { get; set; }
        [DataMember()]
        public byte[] ZipFile { get; set; }
    }
}
