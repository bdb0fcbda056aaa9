/*
 * Control for a feature service resource, derived from the empty base view.
 */
using System.Windows.Controls;
using System.Windows;
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceView
{
    public class FeatureServiceLayerResourceView : BasicMapServiceLayerResourceView
    {
        public FeatureServiceLayerResourceView()
            : base()
        {
            // Points the default style lookup at this type, so its own template is used.
            this.DefaultStyleKey = typeof(FeatureServiceLayerResourceView);
        }//eof constructor
    }//eoc
}//eons
