using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Solvelin.WebGIS.SpatialCatalog.WebIO.TaskArgs
{
    [DataContract]
    public class STQueryInputArgs : WebSpatialCatalogInputArgs
    {
        /// <summary>
        /// Tokens of the wrapped DB tables.
        /// </summary>
        [DataMember]
        public List<string> Tokens { get; set; }
        /// <summary>
        /// Where clause of the query.
        /// </summary>
        [DataMember]
        public string Condition { get; set; }
    }
}
