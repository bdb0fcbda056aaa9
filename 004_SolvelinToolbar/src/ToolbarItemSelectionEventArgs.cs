/*
 * Carries a tool item's new selected value in its OnSelectionChanged event.
 */
namespace Solvelin.Toolbar
{
    public class ToolbarItemSelectionEventArgs : ToolbarItemEventArgs
    {
        public bool IsSelected { get; set; }

        public ToolbarItemSelectionEventArgs(bool IsSelected)
        {
            this.IsSelected = IsSelected;
        }
    }
}
