/*
 * Control for a WMS map service resource, derived from the empty base view.
 */
using System.Windows.Controls;
using System.Windows;
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceView
{
    public class WMSMapServiceLayerResourceView : BasicMapServiceLayerResourceView
    {
        public WMSMapServiceLayerResourceView()
            : base()
        {
            // Keys the default style to this type, so the control picks up the template defined
            // for it.
            this.DefaultStyleKey = typeof(WMSMapServiceLayerResourceView);
        }//eof constructor
    }//eoc
}//eons
