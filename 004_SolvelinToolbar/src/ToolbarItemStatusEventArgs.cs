/*
 * Enabled or disabled status reported by items, and the argument type that carries it to the
 * toolbar.
 */
namespace Solvelin.Toolbar
{
    public enum ToolbarItemStatus
    {
        Enabled
        , Disabled
    }

    public class ToolbarItemStatusEventArgs : ToolbarItemEventArgs
    {
        public ToolbarItemStatus Status { get; set; }

        public ToolbarItemStatusEventArgs(ToolbarItemStatus Status)
        {
            this.Status = Status;
        }
    }
}
