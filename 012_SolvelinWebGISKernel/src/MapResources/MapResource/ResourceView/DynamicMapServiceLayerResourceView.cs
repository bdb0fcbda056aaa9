/*
 * Control for a dynamic map service resource, derived from the empty base view.
 */
using System.Windows.Controls;
using System.Windows;
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceView
{
    public class DynamicMapServiceLayerResourceView : BasicMapServiceLayerResourceView
    {
        public DynamicMapServiceLayerResourceView()
            : base()
        {
            // Keys the theme style lookup to this exact type, so the template defined for it
            // applies.
            this.DefaultStyleKey = typeof(DynamicMapServiceLayerResourceView);
        }//eof constructor
    }//eoc
}//eons
