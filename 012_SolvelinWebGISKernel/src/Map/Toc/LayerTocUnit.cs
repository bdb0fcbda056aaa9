using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WPFTools;

namespace Solvelin.WebGIS.Kernel.Map.Toc
{
    /// <summary>
    /// One entry of a map's table of contents: the layer it shows (replaced when the layer is refreshed).
    /// </summary>
    public class LayerTocUnit : ViewModelBase
    {
        private MapLayerProxy _Layer;
        public MapLayerProxy Layer
        {
            get { return _Layer; }
            set
            {
                _Layer = value;
                NotifyPropertyChanged(() => Layer);
            }
        }

        public LayerTocUnit(MapLayerProxy cLayer)
        {
            _Layer = cLayer;
        }
    }
}
