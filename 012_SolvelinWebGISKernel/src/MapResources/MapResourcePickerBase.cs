/*
 * Shared base for picker view models that list map resources. It owns the Output
 * CollectionViewSource, whose Filter event is routed to the abstract Filter, and keeps the item
 * counts, the selection and the target URL. UI commands reach the abstract Load through a "Load"
 * parameter or the Return key. Selection-change events keep SelectedDefItems in sync, and
 * ToResGroup hands clones of those items to the MapResourceManager. Subclasses must call Preload
 * at the start of a load and may override UpdateFullUrl, which runs each time TargetURL is set.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Solvelin.WPFTools;

using Solvelin.WPFTools.Commands;
using System.Windows;
using System.Windows.Input;
using System.Windows.Data;
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;
using Solvelin.WebGIS.Kernel.MapManagement;
using System.Windows.Controls;



namespace Solvelin.WebGIS.Kernel.MapResources
{
    public abstract class MapResourcePickerBase : ViewModelBase
    {
        //------------------------------------------------------------
        //------------------------------------------------------------
        #region "Public accessors"
        public MapResourceManager MapResourceManager { get; private set; }
                
        private MapManager _MapManager = null;
        public MapManager MapManager { get { return _MapManager; } private set { _MapManager = value; } }

        private bool _IsBusy = false;
        public bool IsBusy
        {
            get
            {
                return _IsBusy;
            }
            set
            {
                _IsBusy = value;
                NotifyPropertyChanged("IsBusy");
            }
        }
        
        private Solvelin.WPFTools.Common.UriDef _TargetURL;
        /// <summary>
        /// Set only through SetTargetUrl. Each assignment calls UpdateFullUrl, so TargetFullUrl
        /// follows the target.
        /// </summary>
        public Solvelin.WPFTools.Common.UriDef TargetURL
        {
            get
            {
                return _TargetURL;
            }
            private set
            {
                _TargetURL = value;
                NotifyPropertyChanged("TargetURL");
                
                UpdateFullUrl();
            }
        }

        private string _TargetFullUrl;
        /// <summary>
        /// Left untouched by the base UpdateFullUrl; only subclasses that override it fill this
        /// value.
        /// </summary>
        public string TargetFullUrl
        {
            get 
            { 
                return _TargetFullUrl; 
            }
            set
            {
                _TargetFullUrl = value;
                RaisePropertyChanged("TargetFullUrl");
            }
        }

        private CollectionViewSource _Output;
        /// <summary>
        /// Created once in the constructor with Filter attached. Subclasses replace only its
        /// Source.
        /// </summary>
        public CollectionViewSource Output 
        {
            get
            {
                return _Output;
            }
            private set
            {
                _Output = value;
                NotifyPropertyChanged("Output");
            }
        }

        private int _TotalItems = 0;
        /// <summary>
        /// Number of rows in the current source, before filtering.
        /// </summary>
        public int TotalItems
        {
            get
            {
                return _TotalItems;
            }
            set
            {
                _TotalItems = value;
                NotifyPropertyChanged("TotalItems");
            }

        }
        
        private int _FilteredItems = 0;
        /// <summary>
        /// Number of rows still visible after filtering; subclasses update it when they refresh the
        /// view.
        /// </summary>
        public int FilteredItems
        {
            get
            {
                return _FilteredItems;
            }
            set
            {
                _FilteredItems = value;
                NotifyPropertyChanged("FilteredItems");
            }
        }

        private int _SelectedItems = 0;
        public int SelectedItems
        {
            get
            {
                return _SelectedItems;
            }
            private set
            {
                _SelectedItems = value;
                NotifyPropertyChanged("SelectedItems");
            }
        }



        [field: NonSerialized]
        public ICommand MapResourcePickerBaseDefaultCommand { get; set; }

        /// <summary>
        /// Dispatches on the parameter text: "Load" reloads and "ToResGroup" sends the selection.
        /// Any other text does nothing.
        /// </summary>
        private void MapResourcePickerBaseDefault(object Param)
        {
            switch (Param.ToString())
            {
                case "Load":
                    Load();
                    break;
                case "ToResGroup":
                    ToResGroup();
                    break;
            }
        }

        private bool MapResourcePickerBaseDefaultCanExecute(object Param)
        {
            return true;
        }


        
        [field: NonSerialized]
        public RelayCommand<SelectionChangedEventArgs> MapResourcePickerBaseSelectionChangedCommand { get; set; }

        /// <summary>
        /// Mirrors the list control's selection into SelectedDefItems without duplicates, then
        /// publishes the new count. For example, adding two rows and removing one leaves a count of
        /// one.
        /// </summary>
        private void MapResourcePickerBaseSelectionChanged(SelectionChangedEventArgs Param)
        {
            foreach (var aItem in Param.AddedItems)
                if (!SelectedDefItems.Contains(aItem)) SelectedDefItems.Add((MapResourcePickerResDef)aItem);
            foreach (var aItem in Param.RemovedItems)
                if (SelectedDefItems.Contains(aItem)) SelectedDefItems.Remove((MapResourcePickerResDef)aItem);
                
            SelectedItems = SelectedDefItems.Count;
        }
        
        private bool MapResourcePickerBaseSelectionChangedCanExecute(object Param)
        {
            return true;
        }




        [field: NonSerialized]
        public RelayCommand<KeyEventArgs> MapResourcePickerBaseKeyCommand { get; set; }

        /// <summary>
        /// Pressing Return starts a load, as the "Load" command parameter does.
        /// </summary>
        private void MapResourcePickerBaseKey(KeyEventArgs Param)
        {
            if (Param.Key == Key.Return) Load();
        }

        private bool MapResourcePickerBaseKeyCanExecute(object Param)
        {
            return true;
        }

        /// <summary>
        /// Current selection. Preload clears it and ToResGroup reads it.
        /// </summary>
        protected List<MapResourcePickerResDef> SelectedDefItems = new List<MapResourcePickerResDef>();

        #endregion "Public accessors"
        //------------------------------------------------------------
        //------------------------------------------------------------
        #region "Constructors"
        public MapResourcePickerBase(MapResourceManager cMapResourceManager, MapManager cMapManager)
        {
            MapResourcePickerBaseDefaultCommand = new GeneralCommand(MapResourcePickerBaseDefault, MapResourcePickerBaseDefaultCanExecute);
            MapResourcePickerBaseSelectionChangedCommand = new RelayCommand<SelectionChangedEventArgs>(MapResourcePickerBaseSelectionChanged, MapResourcePickerBaseSelectionChangedCanExecute);
            MapResourcePickerBaseKeyCommand = new RelayCommand<KeyEventArgs>(MapResourcePickerBaseKey, MapResourcePickerBaseKeyCanExecute);

            MapResourceManager = cMapResourceManager;
            MapManager = cMapManager;

            // The filter handler is attached once here, so every later Source assignment and view
            // refresh goes through the subclass Filter.
            Output = new CollectionViewSource();
            Output.Filter += new FilterEventHandler(Filter);
        }
        #endregion "Constructors"
        //------------------------------------------------------------
        //------------------------------------------------------------
        #region "Public methods"
        #endregion "Public methods"
        //------------------------------------------------------------
        //------------------------------------------------------------
        #region "Protected methods"
        protected abstract void Load();
        /// <summary>
        /// Resets selection, source and both counts. Setting Source to null also leaves Output.View
        /// null until new rows arrive.
        /// </summary>
        protected void Preload()
        {
            SelectedDefItems.Clear();

            Output.Source = null;
            TotalItems = 0;
            FilteredItems = 0;
        }

        protected abstract void Filter(object sender, FilterEventArgs e);


        protected virtual void UpdateFullUrl()
        {
            
        }

        /// <summary>
        /// Does nothing without a MapManager. The proxy's TargetObject itself is added, wrapped in
        /// a one-item list.
        /// </summary>
        protected void ToMap(MapResourceProxy cResourceProxy)
        {
            if (MapManager == null) return;

            List<BasicMapResource> aResources = new List<BasicMapResource>() { cResourceProxy.TargetObject };
            MapManager.AddResources(aResources);
        }

        /// <summary>
        /// Does nothing on an empty selection. Each selected resource is cloned before it is handed
        /// over, unlike ToMap, which passes the object itself.
        /// </summary>
        protected void ToResGroup()
        {
            if (SelectedDefItems == null || SelectedDefItems.Count == 0) return;
            
            if (MapResourceManager != null)
                MapResourceManager.AddResources(SelectedDefItems.Select(x => x.MapResourceProxy.TargetObject.Clone()).ToList());
        }

        /// <summary>
        /// Builds a new UriDef from the three fields, so TargetURL is not the same instance as the
        /// entry passed in.
        /// </summary>
        protected void SetTargetUrl(Solvelin.WPFTools.Common.UriDef cUriDef)
        {
            TargetURL = new Solvelin.WPFTools.Common.UriDef(cUriDef.UriString, cUriDef.Name, cUriDef.Description);
        }

        #endregion "Protected methods"
    }
}
