/*
 * Fetches one folder's JSON with a single asynchronous request and hands the raw text back through
 * a callback. Query appends ?f=json to the folder URL and starts a WebQueryAdapter. On completion
 * the folder is marked as queried, Result is set, and then the callback runs with this handler as
 * its argument.
 */
namespace Solvelin.ArcGISRestExplorer.RestSupport {
    using System;
    using Solvelin.ArcGISRestExplorer.Net;
    using Solvelin.ArcGISRestExplorer.RestDef;
    using System.Net;

    public class FolderHandler {
        FolderInfo _Target;
        Action<FolderHandler> _Callback;
        
        /// <summary>
        /// Raw response text, or empty when the request failed or came back blank; null until the
        /// request completes.
        /// </summary>
        public string Result { get; private set; }
        
        public FolderHandler(FolderInfo Folder, Action<FolderHandler> Callback) {
            _Target = Folder;
            _Callback = Callback;
        }

        internal void Query() {
            // The format string is appended to Url as it stands, so Url must not already carry a
            // query string.
            var uri = new Uri(string.Format("{0}{1}", _Target.Url, "?f=json"));
            var wqa = new WebQueryAdapter(uri, QueryCompleted);
            wqa.Start();            
        }

        private void QueryCompleted(DownloadStringCompletedEventArgs e) {
            // Set before the result is checked, so a failed folder still counts as queried.
            _Target.QueryCompleted=true;
            if (e.Error!=null || string.IsNullOrWhiteSpace(e.Result)) {
                Result = string.Empty;
            } else {
                Result = e.Result;
            }            
            if (_Callback != null) {
                _Callback(this);
            }
        }
    }
}
