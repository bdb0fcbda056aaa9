/*
 * Loads an ArcGIS REST catalog one request at a time. After the root catalog JSON is parsed,
 * folders are fetched one by one from a queue, and subfolders found in each response are appended
 * to that queue. Only when the folder queue is empty are the services fetched, also one by one.
 * Each handler's completion callback starts the next request, and the two shell lists are the
 * pending queues those callbacks share. The inherited TryNotifyQueryCompleted is called after
 * every step, failed ones included.
 */
namespace Solvelin.ArcGISRestExplorer.RestSupport {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using Solvelin.ArcGISRestExplorer.RestDef;
    using Newtonsoft.Json.Linq;

    public class CatalogHandlerSerial : CatalogHandlerBase {
        /// <summary>
        /// Folders still waiting to be queried; the head is removed just before its request starts.
        /// </summary>
        private List<FolderInfo> _FolderInfoShells = new List<FolderInfo>();
        /// <summary>
        /// Services still waiting to be queried, filled from Catalog.Services only once the folder
        /// phase ends.
        /// </summary>
        private List<ServiceInfo> _ServiceInfoShells = new List<ServiceInfo>();

        public CatalogHandlerSerial(string cUrl) :base (cUrl){ }

        protected override void QueryCatalogCompleted(DownloadStringCompletedEventArgs e) {
            if (e.Error != null || string.IsNullOrWhiteSpace(e.Result)) {
                this.Catalog.Message = "Chyba při načítání katalogu.";
                TryNotifyQueryCompleted();
                return;
            }
            JObject json=null;
            try {
                json = JObject.Parse(e.Result);
            } catch (Exception) {
                this.Catalog.Message = "Chyba při parsování výsledku.";
                TryNotifyQueryCompleted();
            }

            if (json != null) {
                Catalog.CurrentVersion = ParseVersion(json);
                AddFolders(json);
                AddServices(json);
                // AddFolders' return value is not used here; the root folders are read back from
                // Catalog.Folders instead.
                QueryFolders(Catalog.Folders);
            }
        }

        private void QueryFolders(IList<FolderInfo> Folders) {
            // With no folders, the folder phase is skipped and service loading starts at once.
            if (Folders==null || Folders.Count == 0) {
                TryNotifyQueryCompleted();
                QueryServices();
                return;
            }
            _FolderInfoShells.AddRange(Folders);
            TryLoadFolderDetails();
        }

        private void TryLoadFolderDetails() {
            if (_FolderInfoShells.Count > 0) {
                // The head is dequeued before Query runs, so the queue never holds a folder whose
                // request has already started.
                FolderHandler fHandler = new FolderHandler(_FolderInfoShells.First(), QueryFolderCompleted);
                _FolderInfoShells.RemoveAt(0);
                fHandler.Query();
            }
        }

        private void QueryFolderCompleted(FolderHandler Target) {
            if (!string.IsNullOrWhiteSpace(Target.Result)) {
                JObject json;
                // Unparsable folder JSON becomes an empty object, so that folder simply adds no
                // subfolders or services.
                try { json = JObject.Parse(Target.Result); } catch (Newtonsoft.Json.JsonReaderException) { json = new JObject(); }
                // Subfolders are queued behind the remaining ones, so the folder tree is walked
                // breadth first.
                _FolderInfoShells.AddRange(AddFolders(json));
                AddServices(json);
            }
            TryNotifyQueryCompleted();
            // Services are queried only after the whole folder tree, so Catalog.Services holds
            // every service by then.
            if (_FolderInfoShells.Count > 0) {
                TryLoadFolderDetails();
            } else {
                QueryServices();
            }
        }
        

        private void QueryServices() {
            _ServiceInfoShells.AddRange(this.Catalog.Services);
            TryLoadServiceDetails();
        }

        private void TryLoadServiceDetails() {
            if (_ServiceInfoShells.Count > 0) {
                ServiceHandler fHandler = new ServiceHandler(_ServiceInfoShells.First(), QueryServicesCompleted);
                _ServiceInfoShells.RemoveAt(0);
                fHandler.Query();
            }
        }

        /// <summary>
        /// Each service completion just chains the next request; when the queue is empty, the chain
        /// stops.
        /// </summary>
        private void QueryServicesCompleted(ServiceHandler Target) {
            TryNotifyQueryCompleted();
            TryLoadServiceDetails();
            
        }

        protected override CatalogLoadingMode GetLoadingMode() {
            return CatalogLoadingMode.Serial;
        }
    }
}
