/*
 * Writes a metadata unit as a Metadata element whose single Url attribute holds the unit's Uri,
 * with no other content.
 */
using System;
using Solvelin.WebGIS.Kernel.Project.Extensions;
using System.Xml.Linq;

namespace Solvelin.WebGIS.Kernel.Project.Extensions
{
    public static class MetadataExt
    {
        internal static XElement ToXElement(this General.MetadataUnit Metadata)
        {
            XElement lRoot = new XElement("Metadata");
            lRoot.Add(new XAttribute("Url", Metadata.Uri));
            return lRoot;
        }
    }
}
