/*
 * Event data carrying the list of graphics that are selected after a selection change.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Client;

namespace Solvelin.WebGIS.Kernel.Map.Graphics
{
    public class MapGraphicsSelectionChangedEventArgs : EventArgs
    {
        public IList<Graphic> SelectedGraphics { get; set; }
    }
}
