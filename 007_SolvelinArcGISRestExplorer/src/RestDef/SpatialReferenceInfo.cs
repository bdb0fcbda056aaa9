/*
 * Holds the well-known ID of a spatial reference, read from the "wkid" key as a string.
 */
using Solvelin.ArcGISRestExplorer.Support;
using Newtonsoft.Json.Linq;

namespace Solvelin.ArcGISRestExplorer.RestDef {
    public class SpatialReferenceInfo {
        public string Wkid { get; set; }

        public SpatialReferenceInfo(JToken Source) {
            this.Wkid = StaticMembers.GetJsonValue(Source, "wkid");
        }
    }
}
