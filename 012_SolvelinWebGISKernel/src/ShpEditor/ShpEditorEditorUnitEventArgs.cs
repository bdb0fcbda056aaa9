/*
 * Event data that hands a single ShpEditorUnit to event handlers.
 */
using System;
namespace Solvelin.WebGIS.Kernel.ShpEditor
{
    public class ShpEditorEditorUnitEventArgs : EventArgs
    {
        public ShpEditorUnit ShpEditorUnit { get; set; }

        public ShpEditorEditorUnitEventArgs(ShpEditorUnit ShpEditorUnit)
        {
            this.ShpEditorUnit = ShpEditorUnit;
        }
    }
}
