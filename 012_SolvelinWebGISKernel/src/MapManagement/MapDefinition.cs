/*
 * Holds one map's selection, visibility of its ID, activity, ID and name as bindable state, with a
 * change notification on each of these settable values. Setting the name also copies it onto the
 * attached map proxy. The proxy, its map component and the project-exclusion flag are plain
 * properties that raise no notification.
 */
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.Map.UC;
using Solvelin.WPFTools;

namespace Solvelin.WebGIS.Kernel.MapManagement
{
    public class MapDefinition : ViewModelBase
    {
        #region Public Properties
        
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                _IsSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }


        public bool ShowMapID
        {
            get { return _ShowMapID; }
            set
            {
                _ShowMapID = value;
                NotifyPropertyChanged("ShowMapID");
            }
        }


        public bool IsActive
        {
            get { return _IsActive; }
            set
            {
                _IsActive = value;
                NotifyPropertyChanged("IsActive");
            }
        }


        public string MapID
        {
            get { return _MapID; }
            set
            {
                _MapID = value;
                NotifyPropertyChanged("MapID");
            }
        }


        public string MapName
        {
            get { return _MapName; }
            set
            {
                _MapName = value;
                // Pushes the new name into the proxy before listeners are notified, so handlers of
                // the MapName change already see the proxy renamed; with no proxy attached only
                // the local field changes.
                SetMapProxyName();
                NotifyPropertyChanged("MapName");
            }
        }


        /// <summary>
        /// Assigning a different proxy does not copy the current name onto it; only a later MapName
        /// assignment does.
        /// </summary>
        public MapProxy Map { get; set; }

        public MapComponent MapComponent { get; set; }

        public bool ExcludeFromProject { get; set; }

        #endregion

        #region Life Cycle (Private Backing Field)
        
        private bool _IsSelected;
        private bool _ShowMapID;
        private bool _IsActive;
        private string _MapID;
        private string _MapName;
        #endregion

        public MapDefinition(string MapID, string MapName, MapProxy Map, MapComponent MapComponent)
        {
            this.MapID = MapID;
            // Map is still null at this point, so SetMapProxyName leaves the passed proxy
            // untouched here; only later MapName assignments reach it.
            this.MapName = MapName;
            this.Map = Map;
            this.MapComponent = MapComponent;
        }

        /// <summary>
        /// Keeps the proxy's name in step with MapName; a null proxy is skipped silently.
        /// </summary>
        private void SetMapProxyName()
        {
            if (Map != null)
            {
                Map.MapName = MapName;
            }
        }

        
    }
}
