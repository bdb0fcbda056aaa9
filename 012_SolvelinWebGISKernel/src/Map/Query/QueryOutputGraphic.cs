/*
 * A graphic that carries a layer name, a sublayer name and an ID, so that it can be matched back
 * to its source record.
 */
using ESRI.ArcGIS.Client;

namespace Solvelin.WebGIS.Kernel.Map.Query
{
    /// <summary>
    /// Graphic functioned as tag
    /// </summary>
    public class QueryOutputGraphic : Graphic
    {
        public string LayerName { get; private set; }
        public string SubLayerName { get; private set; }
        public int ID { get; private set; }

        public QueryOutputGraphic(string LayerName, string SubLayerName, int ID)
            : base()
        {
            this.LayerName = LayerName;
            this.SubLayerName = SubLayerName;
            this.ID = ID;
        }

        /// <summary>
        /// Returns true only when all three match; names compare by ordinal string equality, and
        /// two nulls count as equal.
        /// </summary>
        public bool Match(string LayerName, string SubLayerName, int ID)
        {
            if (this.LayerName != LayerName || this.SubLayerName != SubLayerName || this.ID != ID) { return false; }

            return true;
        }
    }
}
