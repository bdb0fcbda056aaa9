/*
 * Item with no selection behaviour; the toolbar only forwards its clicks.
 */
using System.Windows.Controls;

namespace Solvelin.Toolbar
{
    public class ToolbarItemButton : ToolbarItem
    {        
        public ToolbarItemButton()
        {
        }        
    }
}
