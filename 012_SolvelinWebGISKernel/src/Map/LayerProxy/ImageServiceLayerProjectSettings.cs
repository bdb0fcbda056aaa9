/*
 * Holds the raster function name a project saves for an image service layer.
 */
using System;


namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
    public class ImageServiceLayerProjectSettings
    {
        public String RasterFunction { get; set; }
    }
}
