/*
 * Control for a tiled map service resource, derived from the empty base view.
 */
using System.Windows.Controls;
using System.Windows;
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceView
{
    public class TiledMapServiceLayerResourceView : BasicMapServiceLayerResourceView
    {
        public TiledMapServiceLayerResourceView()
            : base()
        {
            // Its default style is found by this type, so renaming the class means updating the
            // style key.
            this.DefaultStyleKey = typeof(TiledMapServiceLayerResourceView);
        }//eof constructor
    }//eoc
}//eons
