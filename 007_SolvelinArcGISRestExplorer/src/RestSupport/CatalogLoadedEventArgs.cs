/*
 * Event data carrying a loaded catalog together with the mode, parallel or serial, that loaded it.
 */
namespace Solvelin.ArcGISRestExplorer.RestSupport {
    using System;
    using Solvelin.ArcGISRestExplorer.RestDef;

    public class CatalogLoadedEventArgs : EventArgs {
        public CatalogInfo Catalog { get; set; }
        public CatalogLoadingMode LoadingMode { get; set; }

        public CatalogLoadedEventArgs(CatalogInfo cCatalog, CatalogLoadingMode cMode) {
            this.Catalog = cCatalog;
            this.LoadingMode = cMode;
        }
    }
}
