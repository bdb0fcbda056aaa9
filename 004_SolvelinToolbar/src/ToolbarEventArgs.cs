/*
 * Delegates for toolbar events, whose sender is the Toolbar, and the empty base argument type they
 * require.
 */
using System;

namespace Solvelin.Toolbar
{
    public delegate void ToolbarEventHandler(Toolbar sender, ToolbarEventArgs e);
    public delegate void ToolbarEventHandler<TEventArgs>(Toolbar sender, TEventArgs e) where TEventArgs : ToolbarEventArgs;

    public class ToolbarEventArgs : EventArgs
    {        
    }    
}
