/*
 * Argument types for the toolbar's own events. Each carries the item involved, and the derived
 * types add the item's status or its selected value.
 */
namespace Solvelin.Toolbar
{
    public class ToolbarTbItemEventArgs : ToolbarEventArgs
    {
        public ToolbarItem ToolbarItem { get; set; }

        public ToolbarTbItemEventArgs(ToolbarItem ToolbarItem)
        {
            this.ToolbarItem = ToolbarItem;
        }
    }
    public class ToolbarTbItemStatusEventArgs : ToolbarTbItemEventArgs
    {
        public ToolbarItemStatus Status { get; set; }

        public ToolbarTbItemStatusEventArgs(ToolbarItem ToolbarItem, ToolbarItemStatus Status)
            : base(ToolbarItem)
        {
            this.Status = Status;
        }
    }
    /// <summary>
    /// IsSelected is the value reported for the item: false for a deselected previous tool, or the
    /// current value for a switch.
    /// </summary>
    public class ToolbarTbItemSelectionEventArgs : ToolbarTbItemEventArgs
    {
        public bool IsSelected { get; set; }

        public ToolbarTbItemSelectionEventArgs(ToolbarItem ToolbarItem, bool IsSelected)
            : base(ToolbarItem)
        {
            this.IsSelected = IsSelected;
        }
    }
}
