/*
 * Event data holding counts of folders and services still to complete; both start at zero.
 */
namespace Solvelin.ArcGISRestExplorer.RestSupport {
    using System;

    public class CatalogLoadingEventArgs : EventArgs {

        public int FoldersToComplete { get; set; }
        public int ServicesToComplete { get; set; }
        public CatalogLoadingEventArgs() { }

    }
}
