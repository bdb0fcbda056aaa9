using System.Collections.Generic;
using Solvelin.WebGIS.Kernel.Project.Definitions;

namespace Solvelin.WebGIS.Kernel.MapResources
{
    /// <summary>
    /// A map resource made of sub-layers: which are visible, which are offered, their names,
    /// copyrights and metadata.
    /// </summary>
    public interface IStructuredMapResource
    {
        List<string> VisibleLayers { get; set; }
        List<string> FilteredLayers { get; set; }
        bool HasDefaultVisibleLayers { get; set; }
        Dictionary<string, string> SubLayerNamesMapping { get; set; }
        Dictionary<string, XCopyright> CopyrightMapping { get; set; }
        Dictionary<string, XMetadata> MetadataMapping { get; set; }
    }
}
