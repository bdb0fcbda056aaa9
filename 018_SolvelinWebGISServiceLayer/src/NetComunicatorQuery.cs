/*
 * Sends Query as the body of a POST to URL, instead of the base class's GET, with RequestID as the
 * user token. The reply is reported through the same events, and subclasses override the
 * completion handler to read the body themselves.
 */
using System;
using System.Net;
using System.Security;

namespace Solvelin.WebGIS.ServiceLayer
{
    public abstract class NetComunicatorQuery : NetComunicator
    {
        protected string Query { get; set; }
        public NetComunicatorQuery(string URL, string Query)
            : base(URL)
        {
            this.Query = Query;
        }
        public override void ExecuteGeneric()
        {
            using (WebClient Client = new WebClient())
            {
                Client.UploadStringCompleted += new UploadStringCompletedEventHandler(client_UploadStringCompleted);

                try
                {
                    Client.UploadStringAsync(new Uri(URL), "POST", Query, this.RequestID);
                }
                catch (Exception ex)
                {
                    Failed(ex);
                }
            }
        }
        protected virtual void client_UploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            Exception ex;
            // Errors and empty replies are already reported inside CheckForError, so only a usable
            // body reaches OnExecuteCompleted.
            if (!CheckForError(e, out ex))
            {
                NotifyExecuteCompleted(e.Result);
                return;
            }
            Failed(ex);
        }
    }
}
