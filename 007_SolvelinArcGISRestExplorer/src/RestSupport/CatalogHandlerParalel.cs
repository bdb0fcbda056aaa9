/*
 * Loads a catalog by querying all its folders and services at once. The catalog reply seeds the
 * lists, and each folder reply adds its subfolders and services and starts queries for just those.
 * Every completion calls TryNotifyQueryCompleted, so the load finishes when nothing is pending.
 */
using System.Collections.Generic;
using Solvelin.ArcGISRestExplorer.RestDef;
using Newtonsoft.Json.Linq;

namespace Solvelin.ArcGISRestExplorer.RestSupport {
    public class CatalogHandlerParalel : CatalogHandlerBase {

        public CatalogHandlerParalel(string cUrl)
            : base(cUrl) {
        }

        protected override void QueryCatalogCompleted(System.Net.DownloadStringCompletedEventArgs e) {
            //parsing JSON query
            JObject jo = null;
            // A download error, a blank body and invalid JSON all end the same way: an error
            // message is set and completion is reported with empty lists.
            if (e.Error == null && !string.IsNullOrWhiteSpace(e.Result)) {
                try { jo = JObject.Parse(e.Result); } catch (Newtonsoft.Json.JsonReaderException) { }
            }
            if (jo == null) {
                this.Catalog.Message = "Chyba při načítání katalogu.";
                TryNotifyQueryCompleted();
                return;
            }
            this.Catalog.CurrentVersion = ParseVersion(jo);

            //get folders and services
            AddFolders(jo);
            AddServices(jo);

            //aux fncs
            QueryFolders(this.Catalog.Folders);
            QueryServices(this.Catalog.Services);
            // With nothing to query, no handler exists to call back, so completion is reported
            // here.
            if (this.Catalog.Folders.Count == 0 && this.Catalog.Services.Count == 0) { TryNotifyQueryCompleted(); }
        }

        private void QueryFolders(IList<FolderInfo> Folders) {
            if (Folders == null || Folders.Count == 0) { return; }

            FolderHandler fi;
            foreach (var f in Folders) {
                if (f == null) { continue; }
                fi = new FolderHandler(f, this.QueryFolderCompleted);
                fi.Query();
            }
        }

        private void QueryFolderCompleted(FolderHandler Target) {
            if (!string.IsNullOrWhiteSpace(Target.Result)) {
                JObject jo;
                // Invalid JSON is treated as an empty object, so nothing is added but completion
                // is still checked.
                try { jo = JObject.Parse(Target.Result); } catch (Newtonsoft.Json.JsonReaderException) { jo = new JObject(); }
                QueryFolders(AddFolders(jo));
                QueryServices(AddServices(jo));
            }
            TryNotifyQueryCompleted();
        }

        private void QueryServices(IList<ServiceInfo> Services) {
            ServiceHandler sh;
            foreach (var s in Services) {
                if (s == null) { continue; }
                sh = new ServiceHandler(s, this.QueryServicesCompleted);
                sh.Query();
            }
        }

        private void QueryServicesCompleted(ServiceHandler Target) {
            TryNotifyQueryCompleted();
        }

        protected override CatalogLoadingMode GetLoadingMode() {
            return CatalogLoadingMode.Paralel;
        }
    }
}
