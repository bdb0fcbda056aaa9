/*
 * Describes one catalog folder by name and URL, with a flag recording whether its own contents
 * have been queried.
 */
namespace Solvelin.ArcGISRestExplorer.RestDef {
    public class FolderInfo {

        #region MyRegion

        public string Url { get; set; }

        public string Name { get; set; }

        #endregion properties

        #region helpers

        public bool QueryCompleted { get; set; }

        #endregion helpers

        public FolderInfo(string Name) {
            this.Name = Name;
        }
    }
}
