/*
 * Holds a loaded catalog: its message, base URL, version, and the folders and services found under
 * it. Each child's URL is built from the catalog URL as the child is added.
 */
using System.Collections.Generic;

namespace Solvelin.ArcGISRestExplorer.RestDef {
    public class CatalogInfo {

        #region properties

        private string _Message;

        public string Message {
            get { return this._Message; }
            set { this._Message = value; }
        }

        private string _Url;

        public string Url {
            get { return this._Url; }
            set { this._Url = value; }
        }

        private string _CurrentVersion;

        public string CurrentVersion {
            get { return this._CurrentVersion; }
            set { this._CurrentVersion = value; }
        }

        private List<FolderInfo> _Folders = new List<FolderInfo>();

        public List<FolderInfo> Folders {
            get { return this._Folders; }
            set { this._Folders = value; }
        }

        private List<ServiceInfo> _Services = new List<ServiceInfo>();

        public List<ServiceInfo> Services {
            get { return this._Services; }
            set { this._Services = value; }
        }

        #endregion properties

        #region Add

        internal void AddFolders(IList<FolderInfo> Source) {
            foreach (var f in Source) {
                f.Url = string.Format(@"{0}{1}", Url, f.Name);
                this.Folders.Add(f);
            }
        }

        /// <summary>
        /// Null entries are skipped. Others get URL, name, a slash and the type, e.g. name "Census"
        /// with a type that formats as MapServer gives ".../services/Census/MapServer".
        /// </summary>
        internal void AddServices(IList<ServiceInfo> Source) {
            foreach (var ser in Source) {
                if (ser != null) {
                    ser.Url = string.Format(@"{0}{1}/{2}", Url, ser.Name, ser.Type);
                    this.Services.Add(ser);
                }
            }
        }

        #endregion Add
    }
}
