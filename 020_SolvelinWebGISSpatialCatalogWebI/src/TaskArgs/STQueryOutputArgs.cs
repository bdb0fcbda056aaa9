/*
 * Query reply that carries one LayerOutput per layer; the constructor starts Output empty so
 * results can be appended directly.
 */
using Solvelin.WebGIS.SpatialCatalog.WebIO.Definitions;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Solvelin.WebGIS.SpatialCatalog.WebIO.TaskArgs
{
    [DataContract]
    public class STQueryOutputArgs : WebSpatialCatalogOutputArgs
    {
        [DataMember]
        public List<LayerOutput> Output {get;set;}

        public STQueryOutputArgs()
        {
            this.Output = new List<LayerOutput>();
        }
    }

}
