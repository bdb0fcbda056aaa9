/*
 * Keeps the map that the legend reflects and switches legend display on or off for all of that
 * map's layers in one step.
 */
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WPFTools;
using System;
using System.Linq;
using System.Windows.Media.Animation;


namespace Solvelin.WebGIS.Kernel.Map.Legend
{
    public class MapLegendManager : ViewModelBase
    {
        private MapProxy _CurrentMap;
        public MapProxy CurrentMap
        {
            get { return _CurrentMap; }
            set { _CurrentMap = value; NotifyPropertyChanged("CurrentMap"); }
        }



        internal void ToggleLegendVisibility()
        {
            // With no map set, the call does nothing.
            if (CurrentMap != null)
            {

                // Toggle rule: if no legend-enabled layer shows its legend, every layer is
                // switched on; otherwise every layer is switched off. For example, with 2 of 5
                // enabled layers showing, the count is 2 and the new value is false.
                int LegendCount = CurrentMap.Layers.Where(x =>(x.ShowLegend && x.LegendEnabled)).Count();
                int LengedsAll = CurrentMap.Layers.Where(x =>x.LegendEnabled).Count();
                bool newLegendValue = LegendCount == 0;

                // The new value is applied to every layer, including layers whose legend is not
                // enabled.
                foreach (MapLayerProxy lay in CurrentMap.Layers)
                {
                    lay.ShowLegend = newLegendValue;
                }
            }
        }
    }
}
