/*
 * Adds querying to a sublayered layer proxy: Query runs ExecuteQuery on the given sublayer IDs, or
 * on the selected ones when none are given.
 */
using Solvelin.WebGIS.Kernel.Map.Query;


namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
    public abstract class StructuredQueryableLayerProxy : StructuredLayerProxy, IQueryableLayerProxy
    {
        #region IQueryableLayerElement Members
        public System.Action<LayerQueryOutput> QueryCompleted { get; set; }
        #endregion

        public StructuredQueryableLayerProxy(ESRI.ArcGIS.Client.Layer cLayer)
            : base(cLayer)
        {
        }

        public void Query(QueryParams cParams, int[] cSubLayers)
        {
            // Without explicit IDs, spatial queries also pass the map scale, so selected sublayers
            // whose MaxScale is below it are left out.
            if (cSubLayers == null)
            {
                if (cParams is SpatialQueryParams)
                    this.ExecuteQuery(cParams, this.GetActualSelectedLayers((cParams as SpatialQueryParams).MapScale));
                else
                    this.ExecuteQuery(cParams, this.GetActualSelectedLayers(null));
            }
            else
            {
                this.ExecuteQuery(cParams, cSubLayers);
            }
        }
    }
}
