/*
 * Event data carrying the single ESRI graphic an event is about.
 */
using System;
using ESRI.ArcGIS.Client;

namespace Solvelin.WebGIS.Kernel.Map.Graphics
{
    public class MapGraphicEventArgs : EventArgs
    {
        public Graphic Graphic { get; set; }
    }
}
