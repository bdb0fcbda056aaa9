/*
 * Control for an IMS map service resource, derived from the empty base view.
 */
using System.Windows.Controls;
using System.Windows;
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceView
{
    public class IMSMapServiceLayerResourceView : BasicMapServiceLayerResourceView
    {
        public IMSMapServiceLayerResourceView()
            : base()
        {
            // The style is looked up by this type, so a template must be defined for it.
            this.DefaultStyleKey = typeof(IMSMapServiceLayerResourceView);
        }//eof constructor
    }//eoc
}//eons
