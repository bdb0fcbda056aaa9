/*
 * A service type that keeps only the common fields; its type-specific parse step reads nothing.
 */
using Newtonsoft.Json.Linq;

namespace Solvelin.ArcGISRestExplorer.RestDef.ServiceInfos {
    public class GPServerServiceInfo : ServiceInfo {

        internal GPServerServiceInfo(string cName, ServiceType cType) : base(cName, cType) { }

        protected override void Parse(Newtonsoft.Json.Linq.JObject Source) {
        }
    }
}
