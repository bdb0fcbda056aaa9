/*
 * Describes an image service. The layer type is fixed at construction, and parsing copies text
 * fields plus the optional document and spatial-reference blocks, then marks the object valid.
 */
using Solvelin.ArcGISRestExplorer.Support;
using Newtonsoft.Json.Linq;

namespace Solvelin.ArcGISRestExplorer.RestDef.ServiceInfos {

    public class ImageServerServiceInfo : ServiceInfo, IMapServiceInfo {

        public bool IsValid { get; private set; }

        public string MapName { get; set; }

        public string Description { get; set; }

        public string CopyrightText { get; set; }

        public ResLayerType LayerType { get; set; }

        public string Capabilities { get; set; }

        public SpatialReferenceInfo SpatialReference { get; set; }

        public ServiceDocumentInfo DocumentInfo { get; set; }

        internal ImageServerServiceInfo(string cName, ServiceType cType)
            : base(cName, cType) {
            // Set in the constructor rather than in Parse, so it holds even if no parse ever runs.
            this.LayerType = ResLayerType.AGSi;
        }

        protected override void Parse(Newtonsoft.Json.Linq.JObject Source) {
            this.MapName = StaticMembers.GetJsonValue(Source, "mapName");
            this.Description = StaticMembers.GetJsonValue(Source, "description");
            this.CopyrightText = StaticMembers.GetJsonValue(Source, "copyrightText");
            this.Capabilities = StaticMembers.GetJsonValue(Source, "capabilities");

            // Optional blocks: when the key is absent the property stays null.
            var dinfo = Source["documentInfo"];
            if (dinfo != null) { this.DocumentInfo = new ServiceDocumentInfo(dinfo); }

            var cinfo = Source["spatialReference"];
            if (cinfo != null) { this.SpatialReference = new SpatialReferenceInfo(cinfo); }

            // Reached only if nothing above threw, so IsValid signals a completed parse.
            this.IsValid = true;
        }
    }
}
