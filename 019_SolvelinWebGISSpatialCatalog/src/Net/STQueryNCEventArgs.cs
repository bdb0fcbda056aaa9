/*
 * Event arguments for a successful spatial query, carrying one LayerOutput per returned layer in
 * an ObservableCollection ready for binding.
 */
using Solvelin.WPFTools.Net;
using System.Collections.ObjectModel;

namespace Solvelin.WebGIS.SpatialCatalog.Net
{
    public class STQueryNCEventArgs: NetCommunicatorEventArgs
    {

        public ObservableCollection<Models.LayerOutput> STQueryOutput { get; set; }


        public STQueryNCEventArgs(ObservableCollection<Models.LayerOutput> STQueryOutput)
        {
            this.STQueryOutput = STQueryOutput;
        }
    }
}
