using System;

namespace Solvelin.WebGIS.Kernel.Project.Definitions
{
    /// <summary>
    /// Metadata vrstvy
    /// </summary>
    /// <remarks>Implementace pro evidenci metadat v SOLVELIN GIS v2.1. Metadata jsou nakonfigurována zápisem do korespondující vrstvy v aplikaci ArcGIS.</remarks>
    public class XMetadata
    {
        public string Uri { get; set; }

        public XMetadata(string Uri)
        {
            this.Uri = Uri;
        }

        public override string ToString()
        {
            return Uri;
        }

        public XMetadata Clone()
        {
            return new XMetadata(Uri);
        }
    }
}
