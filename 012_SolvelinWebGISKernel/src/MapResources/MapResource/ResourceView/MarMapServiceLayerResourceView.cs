/*
 * Control for a MAR map service resource, derived from the empty base view.
 */
using System.Windows.Controls;
using System.Windows;
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceView
{
    public class MarMapServiceLayerResourceView : BasicMapServiceLayerResourceView
    {
        public MarMapServiceLayerResourceView()
            : base()
        {
            // Selects the default style defined for this type rather than for the base view.
            this.DefaultStyleKey = typeof(MarMapServiceLayerResourceView);
        }//eof constructor
    }//eoc
}//eons
