/*
 * View model holding one map layer's legend entries, one per sublayer; the collection starts out
 * empty.
 */
using Solvelin.WPFTools;
using System.Collections.ObjectModel;

namespace Solvelin.WebGIS.Kernel.Map.Legend
{
    public class LayerLegendUnit:ViewModelBase
    {
        public ObservableCollection<SubLayerLegendUnit> SubLayerLegends
        {
            get { return _SubLayerLegends; }
            // The change notification tells bindings that the whole collection was replaced, while
            // ObservableCollection itself reports items added to or removed from it.
            set { _SubLayerLegends = value; NotifyPropertyChanged("SubLayerLegends"); }
        }
        ObservableCollection<SubLayerLegendUnit> _SubLayerLegends = new ObservableCollection<SubLayerLegendUnit>();
    }
}
