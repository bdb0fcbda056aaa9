/*
 * Provides a base class for request/response communicators. It tracks a Busy/Ready state, hands
 * out request IDs and raises events when a request is sent, a response returns or a reset happens.
 * SetCommunicatorState refuses to enter Busy while already Busy, which guards against overlapping
 * requests. NextRequestID and CheckRequestID share defCurrentRequestID, and ResetComunicatorState
 * bumps that counter. As a result, a response carrying an ID issued before the reset no longer
 * matches.
 */
using System;
using System.Linq;
using System.Text;

namespace Solvelin.WPFTools.Net
{
  public class NetCommunicator
  {
    #region Enum definition

    public enum CommunicatorState
    {
      Busy,
      Ready
    }

    #endregion

    #region Properties

    public CommunicatorState State
    {
      get { return _State; }
      private set { _State = value; }
    }

    #endregion

    CommunicatorState _State = CommunicatorState.Ready;

    #region Events defined

    public event NetCommunicatorEventHandler OnRequestSended;
    public event NetCommunicatorEventHandler OnResponseReturned;
    public event NetCommunicatorEventHandler OnReset;

    protected void NotifyRequestSended()
    {
      // Each Notify method raises its event only when handlers are attached. Handlers receive
      // fresh args with Message and ErrMessage either set or left null.
      if (OnRequestSended != null)
      { OnRequestSended(this, new NetCommunicatorEventArgs()); }
    }

    protected void NotifyRequestSended(string Message, string ErrMessage)
    {
      if (OnRequestSended != null)
      { OnRequestSended(this, new NetCommunicatorEventArgs() { Message = Message, ErrMessage = ErrMessage }); }
    }

    protected void NotifyResponseReturned()
    {
      if (OnResponseReturned != null)
      { OnResponseReturned(this, new NetCommunicatorEventArgs()); }
    }

    protected void NotifyResponseReturned(string Message, string ErrMessage)
    {
      if (OnResponseReturned != null)
      { OnResponseReturned(this, new NetCommunicatorEventArgs() { Message = Message, ErrMessage = ErrMessage }); }
    }

    #endregion

    /// <summary>
    /// Joins the outer message with the immediate inner exception's message, using no separator.
    /// Deeper inner exceptions are left out.
    /// </summary>
    protected string ParseExErrMessage(Exception ex)
    {
      if (ex == null) { return string.Empty; }
      StringBuilder sbr = new StringBuilder();

      sbr.Append(ex.Message);

      if (ex.InnerException != null)
      {
        sbr.Append(ex.InnerException.Message);
      }

      return sbr.ToString();
    }

    /// <summary>
    /// klasická metoda
    /// </summary>
    protected bool SetCommunicatorState(CommunicatorState State)
    {
      // Busy to Busy is the only transition refused, and it returns false without changing state.
      if (this.State == CommunicatorState.Busy
        && State == CommunicatorState.Busy)
      { return false; }

      this.State = State;

      return true;
    }

    /// <summary>
    /// klasická metoda
    /// </summary>
    public void ResetComunicatorState()
    {
      this.SetCommunicatorState(CommunicatorState.Ready);
      // Ready is always accepted. Bumping the counter invalidates an outstanding ID: a request
      // given ID 3 is followed by a reset that makes the current value 4, so CheckRequestID(3)
      // returns false.
      defCurrentRequestID++;

      if (OnReset != null)
      { OnReset(this, new NetCommunicatorEventArgs()); }

    }

    private int defCurrentRequestID = 0;

    protected int NextRequestID()
    {
      // Increments before returning, so the first ID is 1 and each call makes the new ID the
      // current one.
      return defCurrentRequestID = defCurrentRequestID + 1;
    }

    protected bool CheckRequestID(int RequestID)
    {
      return RequestID == defCurrentRequestID;
    }
  }

  public class NetCommunicatorEventArgs : EventArgs
  {
    public string Message { get; set; }

    public string ErrMessage { get; set; }
  }
}
