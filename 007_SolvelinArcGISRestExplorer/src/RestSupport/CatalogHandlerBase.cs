/*
 * Base for catalog loaders. It creates the CatalogInfo from a completed URL, fetches the catalog
 * JSON, and gives subclasses helpers to add folders and services and to report progress.
 * Subclasses handle the reply in QueryCatalogCompleted and call TryNotifyQueryCompleted as work
 * finishes. That method raises LoadCompleted once nothing is pending, and LoadProgress on every
 * call.
 */
using System;
using System.Linq;
using Solvelin.ArcGISRestExplorer.Net;
using Solvelin.ArcGISRestExplorer.RestDef;
using Solvelin.ArcGISRestExplorer.Support;
using Newtonsoft.Json.Linq;

namespace Solvelin.ArcGISRestExplorer.RestSupport {

    public abstract class CatalogHandlerBase {

        #region properties

        protected CatalogInfo Catalog { get; private set; }

        #endregion properties

        #region events

        public event EventHandler<CatalogLoadedEventArgs> LoadCompleted;

        public event EventHandler<CatalogLoadingEventArgs> LoadProgress;

        #endregion events

        public CatalogHandlerBase(string cUrl) {
            this.Catalog = new CatalogInfo();
            this.Catalog.Url = UrlHandler.CompleteUrl(cUrl);
        }

        #region add

        /// <summary>
        /// Each string in the "folders" array becomes a FolderInfo. Only the new items are
        /// returned, so the caller can query just these.
        /// </summary>
        protected FolderInfo[] AddFolders(JObject Source) {
            var folders = StaticMembers.GetJsonArray(Source, "folders").Select(x => new FolderInfo((string)x)).ToArray();
            this.Catalog.AddFolders(folders);
            return folders;
        }

        protected ServiceInfo[] AddServices(JObject Source) {
            // The factory gets each entry's name and type strings. Its results are returned with
            // any nulls included, while the catalog keeps only non-null ones.
            var services = StaticMembers.GetJsonArray(Source, "services").Select(x => ServiceInfoFactory.CreateServiceInfo((string)x["name"], (string)x["type"])).ToArray();
            this.Catalog.AddServices(services);
            return services;
        }

        #endregion add

        protected string ParseVersion(JObject Source) {
            string curVersion = StaticMembers.GetJsonValue(Source, "currentVersion");
            // A null, empty or whitespace version becomes an empty string.
            return string.IsNullOrWhiteSpace(curVersion) ? string.Empty : curVersion.ToString();
        }

        public void Query() {
            QueryCatalog();
        }

        protected void QueryCatalog() {
            var qurl = new Uri(new Uri(Catalog.Url), "?f=json");
            WebQueryAdapter wqa = new WebQueryAdapter(qurl, QueryCatalogCompleted);
            wqa.Start();
        }

        protected abstract void QueryCatalogCompleted(System.Net.DownloadStringCompletedEventArgs e);

        #region Trying notify

        protected void TryNotifyQueryCompleted() {
            // Completion is judged only by the QueryCompleted flags. Before LoadCompleted is
            // raised, both lists are replaced with new lists sorted by URL.
            if (this.Catalog.Folders.Where(x => x.QueryCompleted == false).Count() == 0) {
                if (this.Catalog.Services.Where(x => x.QueryCompleted == false).Count() == 0) {
                    this.Catalog.Folders = this.Catalog.Folders.OrderBy(x => x.Url).ToList();
                    this.Catalog.Services = this.Catalog.Services.OrderBy(x => x.Url).ToList();

                    if (this.LoadCompleted != null) { this.LoadCompleted(this, new CatalogLoadedEventArgs(this.Catalog, this.GetLoadingMode())); }
                }
            }

            //usefull for GUI
            if (this.LoadProgress != null) {
                this.LoadProgress(this, new CatalogLoadingEventArgs() {
                    FoldersToComplete = this.Catalog.Folders.Where(x => x.QueryCompleted == false).Count(),
                    ServicesToComplete = this.Catalog.Services.Where(x => x.QueryCompleted == false).Count()
                });
            }
        }

        protected abstract CatalogLoadingMode GetLoadingMode();

        #endregion Trying notify
    }
}
