/*
 * Lists the two catalog operations, each exposed in the data contract.
 */
using System.Runtime.Serialization;

namespace Solvelin.WebGIS.SpatialCatalog.WebIO
{
    [DataContract]
    public enum WebSpatialCatalogTask
    {
        [EnumMember]
        LayerDefinitions,
        [EnumMember]
        STQuery
    }
}
