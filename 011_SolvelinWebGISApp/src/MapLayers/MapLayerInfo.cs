namespace Solvelin.WebGIS.App.MapLayers
{
    /// <summary>
    /// One row of the layer search: the map, and the found layer with its matching sub-layers.
    /// </summary>
    public class MapLayerInfo
    {
        public string MapId { get; set; }
        public string MapName { get; set; }
        public string LayerUrl { get; set; }
        public string LayerName { get; set; }
        public string SubLayerNames { get; set; }
    }
}
