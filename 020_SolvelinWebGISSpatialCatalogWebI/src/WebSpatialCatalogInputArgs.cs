/*
 * Base request contract holding a RequestId; KnownType lets an STQueryInputArgs be sent where this
 * base type is declared.
 */
using System.Runtime.Serialization;
using Solvelin.WebGIS.SpatialCatalog.WebIO.TaskArgs;

namespace Solvelin.WebGIS.SpatialCatalog.WebIO
{
    [DataContract]
    [KnownType(typeof(STQueryInputArgs))]
    public class WebSpatialCatalogInputArgs
    {
        [DataMember]
        public int RequestId { get; set; }
    }
}
