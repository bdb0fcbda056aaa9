/*
 * Event arguments that hand a settable map layer proxy to handlers.
 */
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using System;

namespace Solvelin.WebGIS.Kernel.OmniShapeManagement
{
    public class OmniShapeEditorEventArgs : EventArgs
    {
        /// <summary>
        /// Stays null unless whoever raises the event assigns it.
        /// </summary>
        public MapLayerProxy Layer { get; set; }
    }
}
