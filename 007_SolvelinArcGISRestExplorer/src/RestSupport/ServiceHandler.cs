/*
 * Fetches one service's JSON, parses it into the ServiceInfo it was given and then reports back
 * through a callback. Unlike FolderHandler, it exposes no result text, because the target object
 * is updated in place.
 */
namespace Solvelin.ArcGISRestExplorer.RestSupport {
    using System;
    using Solvelin.ArcGISRestExplorer.Net;
    using Solvelin.ArcGISRestExplorer.RestDef;

    public class ServiceHandler {
        ServiceInfo _Target;
        Action<ServiceHandler> _Callback;
        
        public ServiceHandler(ServiceInfo Service, Action<ServiceHandler> Callback) {
            _Target = Service;
            _Callback = Callback;
        }

        internal void Query() {
            var uri = new Uri(string.Format("{0}{1}", _Target.Url, "?f=json"));
            var wqa = new WebQueryAdapter(uri, QueryCompleted);
            wqa.Start();            
        }

        private void QueryCompleted(System.Net.DownloadStringCompletedEventArgs e) {
            // Set even on failure, so the service counts as queried whether or not it was parsed.
            _Target.QueryCompleted = true;
            if (e.Error == null && !string.IsNullOrWhiteSpace(e.Result)) {
                // Only a successful, non-blank response reaches Parse; otherwise the target keeps
                // the values it already had.
                _Target.Parse(e.Result);
            }
            if (_Callback != null) {
                _Callback(this);
            }
        }
    }
}
