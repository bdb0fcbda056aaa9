/*
 * Holds the description of one service layer: ids, names, default visibility, feature type,
 * comment, child layer ids, scale range and extent. Only this assembly can set the values, except
 * Extent, which callers may also set.
 */
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.ServiceLayer
{
    public sealed class LayerInfo
    {
        public LayerInfo()
        { }
        public int ID { get; internal set; }
        public string InternalID { get; internal set; }
        public string Name { get; internal set; }
        public string Alias { get; internal set; }
        public bool DefaultVisibility { get; internal set; }
        public string FeatureType { get; internal set; }
        public string Comment { get; internal set; }
        public int[] SubLayerIds { get; internal set; }
        public double MinScale { get; internal set; }
        public double MaxScale { get; internal set; }
        public Envelope Extent { get; set; }
    }
}
