/*
 * Wraps a GraphicsLayer as a map layer proxy; it has no sublayers or legend to set up, so its
 * table-of-contents initialization does nothing.
 */
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Symbols;
using System.Collections.ObjectModel;

namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
    public class GraphicsLayerProxy : MapLayerProxy
    {
        public bool FilterApplied { get; private set; }

        public ObservableCollection<SubLayer> SubLayers { get; private set; }
        
        internal GraphicsLayerProxy(GraphicsLayer Layer)
            : base(Layer)
        {

        }

        internal override void InitializeTocProperties() {}
    }
}
