/*
 * Carries a finished drag from ItemsOrganizer: the dragged item's index and the signed number of
 * positions to move it.
 */
using System;

namespace Solvelin.WPFTools.Controls
{
    public class ItemsOrganizerEventArgs : EventArgs
    {
        public Int32 Delta { get; set; }
        public Int32 ItemIndex { get; set; }
        public ItemsOrganizerEventArgs(Int32 ItemIndex, Int32 Delta)
        {
            this.ItemIndex = ItemIndex;
            this.Delta = Delta;
        }
    }
}
