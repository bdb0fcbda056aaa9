/*
 * Delegates whose sender is a ToolbarManager, with an empty argument base class for them.
 */
using System;

namespace Solvelin.Toolbar
{
    public delegate void ToolbarManagerEventHandler(ToolbarManager sender, ToolbarManagerEventArgs e);
    public delegate void ToolbarManagerEventHandler<TEventArgs>(ToolbarManager sender, TEventArgs e) where TEventArgs : ToolbarManagerEventArgs;

    public class ToolbarManagerEventArgs : EventArgs
    {        
    }
}
