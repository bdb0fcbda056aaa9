/*
 * Control for an image service resource, derived from the empty base view.
 */
using System.Windows.Controls;
using System.Windows;
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceView
{
    public class ImageServiceLayerResourceView : BasicMapServiceLayerResourceView
    {
        public ImageServiceLayerResourceView()
            : base()
        {
            // Sets the key that selects this control's default style; without it, no template
            // keyed to this type applies.
            this.DefaultStyleKey = typeof(ImageServiceLayerResourceView);
        }//eof constructor
    }//eoc
}//eons
