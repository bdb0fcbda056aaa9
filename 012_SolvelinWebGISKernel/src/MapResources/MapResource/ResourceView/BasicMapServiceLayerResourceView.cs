/*
 * Control with no members of its own; each resource view control derives from it.
 */
using System.Windows.Controls;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceView
{
    public class BasicMapServiceLayerResourceView : Control
    {
        public BasicMapServiceLayerResourceView()
            : base()
        { }//eof constructor
    }//eoc
}//eons
