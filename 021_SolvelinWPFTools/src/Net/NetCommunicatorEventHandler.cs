/*
 * Event handler signatures for NetCommunicator: a plain one and a generic one restricted to
 * NetCommunicatorEventArgs or its subclasses.
 */
using System.Windows;
using System.IO.Compression;

namespace Solvelin.WPFTools.Net
{
  public delegate void NetCommunicatorEventHandler(NetCommunicator sender, NetCommunicatorEventArgs e);
  public delegate void NetCommunicatorEventHandler<TEventArgs>(NetCommunicator sender, TEventArgs e)
        where TEventArgs : NetCommunicatorEventArgs;
}
