/*
 * Delegates for item events, whose sender is the ToolbarItem, plus their empty base argument type.
 */
using System;

namespace Solvelin.Toolbar
{
    public delegate void ToolBarItemEventHandler(ToolbarItem sender, ToolbarItemEventArgs e);
    public delegate void ToolBarItemEventHandler<TEventArgs>(ToolbarItem sender, TEventArgs e) where TEventArgs : ToolbarItemEventArgs;

    public class ToolbarItemEventArgs : EventArgs
    {        
    }
}
