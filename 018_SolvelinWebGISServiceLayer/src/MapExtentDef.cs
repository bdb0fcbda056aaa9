/*
 * Bundles a map envelope with a pixel width and height into event arguments, so one event carries
 * both the area and the size of a map image.
 */
using System;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.ServiceLayer
{
    public class MapExtentDef : EventArgs
    {
        public Envelope Extent { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public MapExtentDef(Envelope Extent, int Width, int Height)
        {
            this.Extent = Extent;
            this.Width = Width;
            this.Height = Height;
        }
    }
}
