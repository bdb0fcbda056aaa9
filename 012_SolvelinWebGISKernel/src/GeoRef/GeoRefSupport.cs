/*
 * Gives an image layer with no valid extent a temporary one by placing every child element on the
 * active map's current extent scaled by 0.9; for example, a 1000-unit-wide view yields a
 * 900-unit-wide envelope on the same centre.
 */
using System.Windows;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.Map;

namespace Solvelin.WebGIS.Kernel.GeoRef
{
    /// <summary>
    /// Support methods for GeoRef namespace
    /// </summary>
    internal static class GeoRefSupport
    {
        /// <summary>
        /// Sets an extent for medium size images, because projecting local coordinates would
        /// be impossible (eg. KN file -> zero division exception, mostly).
        /// Expanded extent are target to avoid (in next) weird renderings stretching
        /// </summary>
        internal static void SetTmpExtent(ElementLayer cLayer, MapProxy cMap)
        {
            // A null layer is ignored.
            if (cLayer != null)
            {
                Envelope tExtent = cMap.Map.Extent.Expand(0.9);
                foreach (UIElement item in cLayer.Children) { ElementLayer.SetEnvelope(item, tExtent); }
            }
        }
    }
}
