/*
 * Holds the file name, layer name, visibility and opacity saved for an image layer in a project.
 */
using System;

namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
    public class ImageLayerProjectSettings
    {
        public String FileName { get; set; }
        public String LayerName { get; set; }
        public Boolean Visibility { get; set; }
        public Double Opacity { get; set; }
    }
}
