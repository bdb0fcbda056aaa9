/*
 * Event arguments for a successful load of layer definitions, carrying the service's LayerDef
 * objects in an ObservableCollection ready for binding.
 */
using System.Collections.ObjectModel;

namespace Solvelin.WebGIS.SpatialCatalog.Net
{
    public class LayerDefNCEventArgs: WPFTools.Net.NetCommunicatorEventArgs
    {
        public ObservableCollection<WebIO.Definitions.LayerDef> LayerDefs { get; set; }
        public LayerDefNCEventArgs(ObservableCollection<WebIO.Definitions.LayerDef> LayerDefs)
        {
            this.LayerDefs = LayerDefs;
        }
    }    
}
