/*
 * View model for one sublayer's legend: its ID, its name, a flag for suppressing visibility, and
 * the categories listed under it.
 */
using Solvelin.WPFTools;
using System.Collections.ObjectModel;

namespace Solvelin.WebGIS.Kernel.Map.Legend
{
    public class SubLayerLegendUnit:ViewModelBase
    {
        public int SubLayerID { get; set; }

        public string Name { get; set; }

        public bool SuppressVisibility { get; set; }

        public ObservableCollection<LegendCategory> LegendCategories
        {
            get { return _LegendCategories; }
            // This setter raises no change notification, so bindings see a replacement collection
            // only when they read the property again.
            set { _LegendCategories = value; }
        }
        ObservableCollection<LegendCategory> _LegendCategories = new ObservableCollection<LegendCategory>();
    }
}
