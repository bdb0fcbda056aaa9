/*
 * Base reply contract with a message, an error message and the request id; the KnownType
 * attributes let both derived replies serialize through this base type.
 */
using System.Runtime.Serialization;
using Solvelin.WebGIS.SpatialCatalog.WebIO.Definitions;
using Solvelin.WebGIS.SpatialCatalog.WebIO.TaskArgs;

namespace Solvelin.WebGIS.SpatialCatalog.WebIO
{
    [DataContract]
    [KnownType(typeof(DefinitionOutputArgs))]
    [KnownType(typeof(STQueryOutputArgs))]
    public class WebSpatialCatalogOutputArgs
    {

        [DataMember]
        public string Message { get; set; }
        [DataMember]
        public string ErrMessage { get; set; }
        [DataMember]
        public int RequestId { get; set; }
    }
}
