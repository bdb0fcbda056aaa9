/*
 * Runs one asynchronous web request and reports the outcome through two events: OnExecuteCompleted
 * with the response text, or OnFailed with error text. Execute stores the request id and calls
 * ExecuteGeneric, which by default downloads URL by GET; subclasses change the transport, or
 * override ManageResponse to read the body themselves. Exceptions raised while starting the
 * request, while handling the response or inside subscribers all end in Failed, which joins the
 * messages of the whole exception chain.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Security;
using System.Text;

namespace Solvelin.WebGIS.ServiceLayer
{
    public abstract class NetComunicator
    {
        public event NetCommunicatorEventHandler OnExecuteCompleted;
        public event NetCommunicatorEventHandler OnFailed;
        internal int RequestID { get; private set; }
        protected string URL { get; set; }

        public NetComunicator(string URL)
        {
            this.URL = URL;
        }

        /// <summary>
        /// RequestID is set before the request starts, so subclasses can pass it along with the
        /// call, as the POST variant does with its user token.
        /// </summary>
        public void Execute(int RequestID)
        {
            this.RequestID = RequestID;
            try
            {
                ExecuteGeneric();
            }
            catch (Exception ex)
            {
                Failed(ex);
            }
        }
        public virtual void ExecuteGeneric()
        {
            using (WebClient Client = new WebClient())
            {
                Client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(client_DownloadStringCompleted);

                try
                {
                    Client.DownloadStringAsync(new Uri(URL));
                }
                catch (Exception ex)
                {
                    Failed(ex);
                }
            }
        }
        /// <summary>
        /// Any exception from ManageResponse, including parsing in overrides and code in
        /// OnExecuteCompleted subscribers, is turned into an OnFailed notification instead of
        /// escaping the completion callback.
        /// </summary>
        private void client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                ManageResponse(e);
            }
            catch (Exception ex)
            {
                Failed(ex);
            }
        }
        protected virtual void ManageResponse(DownloadStringCompletedEventArgs e)
        {
            Exception ex;
            // CheckForError never sets ex to anything but null and raises OnFailed itself, so the
            // Failed call below does nothing; a cancelled request therefore ends with neither
            // event.
            if (!CheckForError(e, out ex))
            {
                NotifyExecuteCompleted(e.Result);
                return;
            }
            Failed(ex);
        }

        /// <summary>
        /// A null exception is ignored, which lets callers pass the always-null ex from
        /// CheckForError without sending a second failure.
        /// </summary>
        protected void Failed(Exception e)
        {
            if (e != null)
            {
                // GetExceptionMessages appends the top message.
                StringBuilder SB = new StringBuilder();
                Support.GetExceptionMessages(e, SB);
                NotifyFailed(SB.ToString());
            }
        }
        protected void NotifyExecuteCompleted(string Output)
        {
            if (OnExecuteCompleted != null)
                OnExecuteCompleted(this, Output);
        }
        protected void NotifyFailed(string Output)
        {
            if (OnFailed != null)
                OnFailed(this, Output);
        }
        /// <summary>
        /// Returns true when the response must not be used; errors and empty bodies
        /// raise OnFailed, while cancellation stays silent.
        /// </summary>
        protected bool CheckForErrorGeneral(AsyncCompletedEventArgs e, out Exception ex)
        {
            ex = null;
            if (e.Cancelled)
                return true;
            if (e.Error != null)
            {
                Failed(e.Error);
                return true;
            }
            if (e is UploadStringCompletedEventArgs)
            {
                if (string.IsNullOrEmpty(((UploadStringCompletedEventArgs)e).Result))
                {
                    NotifyFailed("Empty output.");
                    return true;
                }
            }
            if (e is DownloadStringCompletedEventArgs)
            {
                if (string.IsNullOrEmpty(((DownloadStringCompletedEventArgs)e).Result))
                {
                    NotifyFailed("Empty output.");
                    return true;
                }
            }
            return false;
        }
        protected bool CheckForError(DownloadStringCompletedEventArgs e, out Exception ex)
        {
            return CheckForErrorGeneral(e, out ex);
        }

        protected bool CheckForError(UploadStringCompletedEventArgs e, out Exception ex)
        {
            return CheckForErrorGeneral(e, out ex);
        }
    }
}
