/*
 * Base view-model that turns a network communicator's request, response and reset events into a
 * busy flag. Assigning NetCommunicator raises its change notification and then subscribes the
 * three virtual handlers, so a sent request sets IsBusy to true and a returned response or a reset
 * sets it back to false.
 */
using System.Windows;
using System.Windows.Controls;

namespace Solvelin.WPFTools.Net
{
	public   abstract class NetVM : ViewModelBase
	{

    public virtual void NetCommunicator_OnRequestSended(NetCommunicator sender, NetCommunicatorEventArgs e)
    {
      SetWorkingStatus(true);
    }

    public virtual void NetCommunicator_OnResponseReturned(NetCommunicator sender, NetCommunicatorEventArgs e)
    {
      SetWorkingStatus(false);
    }

    public virtual void NetCommunicator_OnReset(NetCommunicator sender, NetCommunicatorEventArgs e)
    {
      SetWorkingStatus(false);
    }

    private NetCommunicator _NetCommunicator;
    public NetCommunicator NetCommunicator
    {
      get { return _NetCommunicator; }
      set
      {
        if (_NetCommunicator != null)
        {
          _NetCommunicator.OnRequestSended -= NetCommunicator_OnRequestSended;
          _NetCommunicator.OnResponseReturned -= NetCommunicator_OnResponseReturned;
          _NetCommunicator.OnReset -= NetCommunicator_OnReset;
        }
        _NetCommunicator = value;
        NotifyPropertyChanged("NetCommunicator");
        // Handlers are attached after the notification, and only when the new value is not null.
        SetDeafaultHandlers();
      }
    }

    private bool _IsBusy;
    public bool IsBusy
    {
      get { return _IsBusy; }
      set { _IsBusy = value; NotifyPropertyChanged("IsBusy"); }
    }


    private void SetDeafaultHandlers()
    {
      if (this.NetCommunicator == null) 
      { 
        return;      
      }

      this.NetCommunicator.OnRequestSended += NetCommunicator_OnRequestSended;

      this.NetCommunicator.OnResponseReturned += NetCommunicator_OnResponseReturned;

      this.NetCommunicator.OnReset += NetCommunicator_OnReset;
    }

    /// <summary>
    /// Every handler goes through here, so each busy transition raises the IsBusy notification.
    /// </summary>
    protected void SetWorkingStatus(bool Working)
    {
      IsBusy = Working;
    }


	}
}
