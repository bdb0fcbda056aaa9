/*
 * Carries the data for the IMapManager events ActiveMapComponentChanged and MapRemoved: a map
 * identifier, the map component now active and the component it replaced.
 */
using System;
using System.Windows;

namespace Solvelin.WebGIS.Kernel.Interfaces
{
    public class GISKernelMapEventArgs : System.EventArgs
    {
        public string MapID { get; set; }
        public FrameworkElement ActiveMapComponent { get; set; }
        public FrameworkElement PreviousMapComponent { get; set; }

        /// <summary>
        /// Stores the three arguments exactly as given; none is checked, so any of them may be
        /// null.
        /// </summary>
        public GISKernelMapEventArgs(string MapID, FrameworkElement ActiveMapComponent, FrameworkElement PreviousMapComponent)
        {
            this.MapID = MapID;
            this.ActiveMapComponent = ActiveMapComponent;
            this.PreviousMapComponent = PreviousMapComponent;
        }
    }
}
