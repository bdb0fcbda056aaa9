/*
 * Base for per-type service descriptions: it holds name, type, URL and status flags, and parses a
 * service's JSON reply in two steps.
 */
using System;
using Solvelin.ArcGISRestExplorer.Support;
using Newtonsoft.Json.Linq;

namespace Solvelin.ArcGISRestExplorer.RestDef {

    public abstract class ServiceInfo {

        public string Url { get; set; }

        public string Name { get; set; }

        public bool IsTiled { get; set; }

        public ServiceType Type { get; set; }

        public string ServiceDescription { get; set; }

        public bool QueryCompleted { get; set; }

        internal ServiceInfo(string cName, ServiceType cType) {
            this.Name = cName;
            this.Type = cType;
        }

        /// <summary>
        /// The text is parsed once, then the common serviceDescription is stored, and then the same
        /// object goes to the subclass. Invalid JSON throws from JObject.Parse before anything is
        /// set.
        /// </summary>
        internal void Parse(string Source) {
            JObject jo = JObject.Parse(Source);
            this.ServiceDescription = StaticMembers.GetJsonValue(jo, "serviceDescription");
            Parse(jo);
        }

        protected abstract void Parse(JObject Source);
    }
}
