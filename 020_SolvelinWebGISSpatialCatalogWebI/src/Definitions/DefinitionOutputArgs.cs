/*
 * Reply listing layer definitions: it extends the shared output base with a list of LayerDef
 * entries, which the constructor creates empty so AddLayerDef can append at once.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Solvelin.WebGIS.SpatialCatalog.WebIO.Definitions
{
    [DataContract]
    public class DefinitionOutputArgs : WebSpatialCatalogOutputArgs
    {
        [DataMember]
        public List<LayerDef> LayerDefinitions {get;set;}

        public DefinitionOutputArgs()
        {
            LayerDefinitions = new List<LayerDef>();
        }

        public void AddLayerDef( LayerDef cLayerDef )
        {
            this.LayerDefinitions.Add(cLayerDef);
        }
    }
}
