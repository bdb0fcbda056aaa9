using System.Xml.Linq;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;

namespace Solvelin.WebGIS.Kernel.Project.Extensions {
    internal static class SubLayerExt {

        /// <summary>
        /// Callers must handle a null return.
        /// </summary>
        internal static XElement ToXElement(this Solvelin.WebGIS.Kernel.Map.LayerProxy.SubLayer SubLayer, bool IncludeName) {
            XElement lCopyright = null;
            if (SubLayer.Copyright != null && SubLayer.Copyright.Values.Count > 0) {
                lCopyright = CopyrightExt.ToXElement(SubLayer.Copyright);
            }
            XElement lMetadata = null;
            if (SubLayer.Metadata != null) {
                lMetadata = MetadataExt.ToXElement(SubLayer.Metadata);
            }
            XElement lSubLayer = null;
            // The ID alone never justifies an element, so it is only built once some other content
            // exists.
            if (lCopyright != null || lMetadata != null || (IncludeName && !string.IsNullOrEmpty(SubLayer.LayerName))) {
                lSubLayer = new XElement("Layer");
                lSubLayer.Add(new XAttribute("ID", SubLayer.InternalID));
                if (IncludeName && SubLayer.LayerName != null) {
                    lSubLayer.Add(new XAttribute("Name", SubLayer.LayerName));
                }
                if (lCopyright != null) {
                    lSubLayer.Add(lCopyright);
                }
                if (lMetadata != null) {
                    lSubLayer.Add(lMetadata);
                }
            }

            return lSubLayer;
        }

    }
}
