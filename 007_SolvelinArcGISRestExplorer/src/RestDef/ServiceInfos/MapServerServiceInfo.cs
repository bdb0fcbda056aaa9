/*
 * Describes a map service parsed from its JSON: text fields, the layer list, a layer type chosen
 * by whether tile information is present, and optional document and spatial-reference blocks.
 */
using System.Linq;
using Solvelin.ArcGISRestExplorer.Support;
using Newtonsoft.Json.Linq;

namespace Solvelin.ArcGISRestExplorer.RestDef.ServiceInfos {
    public class MapServerServiceInfo : ServiceInfo, IMapServiceInfo {

        public bool IsValid { get; private set; }

        public string MapName { get; set; }

        public string Description { get; set; }

        public string CopyrightText { get; set; }

        public LayerInfo[] Layers { get; set; }

        public ResLayerType LayerType { get; set; }

        public string Capabilities { get; set; }

        public SpatialReferenceInfo SpatialReference { get; set; }

        public ServiceDocumentInfo DocumentInfo { get; set; }

        internal MapServerServiceInfo(string cName, ServiceType cType)
            : base(cName, cType) {
        }

        protected override void Parse(Newtonsoft.Json.Linq.JObject Source) {
            this.MapName = StaticMembers.GetJsonValue(Source, "mapName");
            this.Description = StaticMembers.GetJsonValue(Source, "description");
            this.CopyrightText = StaticMembers.GetJsonValue(Source, "copyrightText");
            // Each element of the "layers" array becomes a LayerInfo carrying only its "name"
            // value, in array order.
            this.Layers = StaticMembers.GetJsonArray(Source, "layers").Select(x => new LayerInfo(StaticMembers.GetJsonValue(x, "name"))).ToArray();
            this.LayerType = ResolveLayeType(Source);
            this.Capabilities = StaticMembers.GetJsonValue(Source, "capabilities");

            var dinfo = Source["documentInfo"];
            if (dinfo != null) { this.DocumentInfo = new ServiceDocumentInfo(dinfo); }

            var cinfo = Source["spatialReference"];
            if (cinfo != null) { this.SpatialReference = new SpatialReferenceInfo(cinfo); }

            // Set last, only after every step above completed without throwing.
            this.IsValid = true;
        }

        /// <summary>
        /// Also sets IsTiled as a side effect. A reply with a "tileInfo" key yields AGSt and sets
        /// IsTiled to true; otherwise the result is AGSd and IsTiled keeps its previous value.
        /// </summary>
        private ResLayerType ResolveLayeType(JObject Source) {
            if (Source["tileInfo"] != null) {
                this.IsTiled = true;
                return ResLayerType.AGSt;
            }
            return ResLayerType.AGSd;
        }
    }
}
