/*
 * Runs HTTP downloads for one or several URIs and returns the results through a callback. A shared
 * timer allows 7000 ms per URI. WebQueryAdapter starts one WebClient per URI and collects each
 * completion result. When the completion count reaches the URI count, it stops the timer and
 * invokes whichever callback its constructor set. WebQueryAdapterPlus instead posts a form body
 * with HttpWebRequest and handles each reply on the synchronization context captured in Start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace Solvelin.ArcGISRestExplorer.Net {

    public class WebQueryAdapter : IDisposable {

        private IEnumerable<Uri> _Uris;

        #region architectural variables

        /// <summary>
        /// Completions seen so far; reaching the URI count is the only trigger for the callbacks.
        /// </summary>
        private int _Counter;

        private Timer _Timer;

        private List<WebClient> _WCs = new List<WebClient>();

        #endregion

        private Action<DownloadStringCompletedEventArgs> _Callback;

        private Action<IEnumerable<DownloadStringCompletedEventArgs>> _CallbackMultiple;

        private bool disposed;

        #region basic variables

        /// <summary>
        /// True from Start until the last completion, so a second Start while busy returns at once
        /// and starts nothing.
        /// </summary>
        internal bool IsBusy { get; set; }

        private IList<DownloadStringCompletedEventArgs> _Ouputs = new List<DownloadStringCompletedEventArgs>();

        private int _Timeout = 7000;

        #endregion basic variables


        public WebQueryAdapter(Uri Uri, Action<DownloadStringCompletedEventArgs> Callback) {
            this._Uris = new[] { Uri };
            this._Callback = Callback;
        }

        public WebQueryAdapter(IEnumerable<Uri> Uris, Action<IEnumerable<DownloadStringCompletedEventArgs>> Callback) {
            this._Uris = Uris;
            this._CallbackMultiple = Callback;
        }

        internal void Start() {
            if (this.IsBusy) { return; }

            this.IsBusy = true;
            // The budget grows with the number of URIs: with 3 URIs the timer is set to 3 × 7000 =
            // 21000 ms.
            int timeout = this._Timeout * this._Uris.Count();
            this._Timer = new Timer(TimerCallback, null, timeout, timeout);

            foreach (var u in this._Uris) {
                var wc = new WebClient();
                this._WCs.Add(wc);
                wc.Encoding = Encoding.UTF8;
                wc.DownloadStringCompleted += pWC_QueryFoldersCompleted;
                wc.DownloadStringAsync(u);
            }
        }

        /// <summary>
        /// Runs once per client. A failed or cancelled download also arrives here, with Error or
        /// Cancelled set, so timed-out requests are counted too and the callback still fires.
        /// Results are stored in completion order, which need not match the URI order.
        /// </summary>
        private void pWC_QueryFoldersCompleted(object sender, DownloadStringCompletedEventArgs e) {
            ((WebClient)sender).DownloadStringCompleted -= pWC_QueryFoldersCompleted;

            //execute callback action
            this._Ouputs.Add(e);
            this._Counter++;
            if (this._Counter == this._Uris.Count()) {
                this._Timer.Dispose();
                this.IsBusy = false;

                // The single-URI callback gets the first collected result, or null if none.
                if (this._Callback != null) { this._Callback(this._Ouputs.FirstOrDefault()); }
                if (this._CallbackMultiple != null) { this._CallbackMultiple(this._Ouputs); }
            }
        }

        /// <summary>
        /// Fires when the budget runs out. CancelAsync makes each unfinished WebClient raise its
        /// completed event as cancelled, which lets the counter reach the total.
        /// </summary>
        private void TimerCallback(Object state) {
            this._Timer.Dispose();
            foreach (var wc in this._WCs) { wc.CancelAsync(); }
        }

        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes repeated calls do nothing; the WebClients are released only when
        /// called through Dispose().
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (this.disposed) { return; }

            if (disposing) {
                foreach (var wc in this._WCs) { wc.Dispose(); }
            }

            this.disposed = true;
        }
    }

    public class WebQueryAdapterPlus {

        private IEnumerable<Uri> _Uris;

        #region architectural variables

        private Timer _Timer;

        #endregion


        private Action<DownloadStringCompletedEventArgs> _Callback;

        private string statusString;

        private SynchronizationContext syncContext;

        #region basic variables

        internal bool IsBusy { get; set; }

        private IList<DownloadStringCompletedEventArgs> _Ouputs = new List<DownloadStringCompletedEventArgs>();

        private int _Timeout = 7000;

        #endregion basic variables


        public WebQueryAdapterPlus(Uri Uri, Action<DownloadStringCompletedEventArgs> Callback) {
            this._Uris = new[] { Uri };
            this._Callback = Callback;
        }

        internal void Start() {
            // Captured before the busy check, so it is the context of the most recent caller;
            // ResponseCallback posts back to it.
            this.syncContext = SynchronizationContext.Current;

            if (this.IsBusy) { return; }

            this.IsBusy = true;
            int timeout = this._Timeout * this._Uris.Count();
            this._Timer = new Timer(TimerCallback, null, timeout, timeout);

            foreach (var u in this._Uris) {
                HttpWebRequest HWR = WebRequest.Create(u) as HttpWebRequest;
                HWR.Method = "POST";
                HWR.BeginGetRequestStream(new AsyncCallback(this.RequestStreamCallback), HWR);
            }
        }

        /// <summary>
        /// Runs when the request stream is ready. It sets the content type, writes the form body,
        /// and closes the writer so the body is complete before the response is requested.
        /// </summary>
        private void RequestStreamCallback(IAsyncResult ar) {
            var HWR = ar.AsyncState as HttpWebRequest;
            HWR.ContentType = "application/x-www-form-urlencoded";
            var stream = HWR.EndGetRequestStream(ar);
            var streamWriter = new StreamWriter(stream);
            streamWriter.Write("f=json");
            streamWriter.Close();
            HWR.BeginGetResponse(new AsyncCallback(this.ResponseCallback), HWR);
        }

        /// <summary>
        /// On a WebException or SecurityException the response stays null and statusString records
        /// the status or message. An empty security message falls back to the inner exception's.
        /// The response, null or not, is then posted to the captured context.
        /// </summary>
        private void ResponseCallback(IAsyncResult ar) {
            HttpWebRequest HWR = ar.AsyncState as HttpWebRequest;
            WebResponse responseXML = null;
            try {
                responseXML = HWR.EndGetResponse(ar);
            } catch (WebException wEx) {
                this.statusString = wEx.Status.ToString();
            } catch (System.Security.SecurityException secEx) {
                this.statusString = secEx.Message;
                if (this.statusString == "") { this.statusString = secEx.InnerException.Message; }
            }
            this.syncContext.Post(ExtractResponse, responseXML);
        }


        /// <summary>
        /// Runs on the captured context: a 200 OK body is read to the end, and any non-null
        /// response is closed.
        /// </summary>
        void ExtractResponse(object state) {
            var hws = state as HttpWebResponse;
            if (hws != null) {
                if (hws.StatusCode == HttpStatusCode.OK) {
                    StreamReader reader = new StreamReader(hws.GetResponseStream());
                    reader.ReadToEnd();
                    reader.Close();
                }
                hws.Close();
            }
        }

        private void TimerCallback(Object state) {
            this._Timer.Dispose();
        }
    }
}
