/*
 * Carries the geometry of a finished measurement to OnMeasureCompleted handlers, with
 * MeasureManager as the typed sender.
 */
using System;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Kernel.Measurement
{
    public class MeasureManagerEventArgs : EventArgs
    {
        public Geometry Geometry { get; set; }
    }

    public delegate void MeasureManagerEventHandler(MeasureManager sender, MeasureManagerEventArgs e);
}
