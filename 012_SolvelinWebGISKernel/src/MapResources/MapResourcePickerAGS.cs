/*
 * Loads an ArcGIS Server REST catalog and turns each map service found into a selectable row. It
 * filters those rows by text and remembers server addresses for reuse. Load picks a serial or a
 * parallel catalog handler, and its progress and completion events feed
 * CatalogHandler_QueryCompleted. That handler builds MapResourcePickerResDef rows and publishes
 * them through SetOutput into the inherited Output view. Only serial loads are stored in _Cache,
 * and only serial loads read from it, keyed by the catalog URL. The UseFilter, FilterPattern and
 * ApplyFilter members drive the Filter callback that the base class hooks to Output.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Data;

using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;
using Solvelin.WPFTools.Common;

using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;
using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.ArcGISRestExplorer.RestDef;
using Solvelin.ArcGISRestExplorer.RestDef.ServiceInfos;
using Solvelin.ArcGISRestExplorer.RestSupport;


namespace Solvelin.WebGIS.Kernel.MapResources
{
    public class MapResourcePickerAGS : MapResourcePickerBase
    {
        /// <summary>
        /// Per-instance store of finished serial results, keyed by catalog URL without regard to
        /// case; a repeated serial Load of the same URL is answered from here without a query.
        /// </summary>
        private MapResourcePickerAGSCache _Cache = new MapResourcePickerAGSCache();

        //------------------------------------------------------------
        //------------------------------------------------------------
        #region "Public accessors"

        private bool _LoadSerial = false;
        /// <summary>
        /// Chooses the handler type in Load and also decides whether the cache is written and read.
        /// </summary>
        public bool LoadSerial
        {
            get
            {
                return _LoadSerial;
            }
            set
            {
                _LoadSerial = value;
                NotifyPropertyChanged("LoadSerial");
            }
        }
        
        /// <summary>
        /// Updated from each LoadProgress event while a catalog query runs, so a view can show the
        /// remaining work.
        /// </summary>
        private int _FoldersToComplete = 0;
        public int FoldersToComplete
        {
            get
            {
                return _FoldersToComplete;
            }
            set
            {
                _FoldersToComplete = value;
                NotifyPropertyChanged("FoldersToComplete");
            }
        }


       
        private int _ServicesToComplete = 0;
        public int ServicesToComplete
        {
            get
            {
                return _ServicesToComplete;
            }
            set
            {
                _ServicesToComplete = value;
                NotifyPropertyChanged("ServicesToComplete");
            }
        }


        private bool _UseFilter = false;
        /// <summary>
        /// Switching this on or off refreshes the view at once, so the filtered count follows the
        /// flag.
        /// </summary>
        public bool UseFilter
        {
            get
            {
                return _UseFilter;
            }
            set
            {
                _UseFilter = value;
                NotifyPropertyChanged("UseFilter");

                ApplyFilter();
            }
        }

        private string _FilterPattern;
        /// <summary>
        /// Setting a pattern also turns UseFilter on, and that setter refreshes the view too, so
        /// the new pattern is applied with filtering active.
        /// </summary>
        public string FilterPattern
        {
            get
            {
                return _FilterPattern;
            }
            set
            {
                _FilterPattern = value;
                NotifyPropertyChanged("FilterPattern");
                UseFilter = true;

                ApplyFilter();
            }
        }

        private ObservableCollection<UriDef> _UrlCache;
        /// <summary>
        /// Known servers shown for choice. AddServer appends to it, and each completed catalog
        /// whose URL is not listed yet is appended as well.
        /// </summary>
        public ObservableCollection<UriDef> UrlCache
        {
            get
            {
                return _UrlCache;
            }
            set
            {
                _UrlCache = value;
                NotifyPropertyChanged("UrlCache");
            }
        }

        private UriDef _SelectedUrl;
        /// <summary>
        /// Choosing an entry copies it into the base TargetURL, which in turn recomputes
        /// TargetFullUrl through UpdateFullUrl.
        /// </summary>
        public UriDef SelectedUrl
        {
            get
            {
                return _SelectedUrl;
            }
            set
            {
                _SelectedUrl = value;
                NotifyPropertyChanged("SelectedUrl");
                SetTargetUrl(value);
            }
        }

        private string _OutputUrl;
        /// <summary>
        /// URL of the catalog whose rows are shown now; it can differ from TargetURL once a load
        /// finishes or comes from the cache.
        /// </summary>
        public string OutputUrl
        {
            get
            {
                return _OutputUrl;
            }
            set
            {
                _OutputUrl = value;
                NotifyPropertyChanged("OutputUrl");
            }
        }




        #endregion "Public accessors"
        //------------------------------------------------------------
        //------------------------------------------------------------
        #region "Constructors"
        public MapResourcePickerAGS(MapResourceManager cMapResourceManager, MapManager cMapManager)
            : base(cMapResourceManager, cMapManager)
        {
            // Created here so AddServer and the completion handler can add to it before any
            // binding replaces it.
            UrlCache = new ObservableCollection<UriDef>();
        }
        #endregion "Constructors"
        //------------------------------------------------------------
        //------------------------------------------------------------
        #region "Public methods"
        
        public void AddServer(string cName, string cUrl, string cDescription)
        {
            UrlCache.Add(new UriDef(cUrl, cName, cDescription));
            
            // The count is at least one after the Add, so the target is always reset to the first
            // listed server and not the one just added; with two servers, the target stays on the
            // first.
            if (UrlCache.Count > 0) SetTargetUrl(UrlCache.First());
        }
        #endregion "Public methods"
        //------------------------------------------------------------
        //------------------------------------------------------------
        #region "Protected methods"

        protected override void Load()
        {
            // Clears filtering before any new rows appear, so old pattern text does not hide them.
            UseFilter = false;

            // The cache is checked before the busy test, so a cached serial result can replace the
            // output even while another query is still running.
            if (LoadSerial && TryLoadFromCache()) return;
            // Only one catalog query runs at a time; a second Load during a query does nothing.
            if (IsBusy) return;

            // Empties the output and selection before the URL check, so an invalid URL leaves an
            // empty list rather than old rows.
            Preload();

            // IsBusy is set only after this check, so an invalid URL never leaves the picker stuck
            // as busy.
            if (TargetURL.IsValid == false) return;
            IsBusy = true;
            
            CatalogHandlerBase aCatalogHandler = null;

            // Both handlers get the raw UriString. Completion reports which mode ran through
            // e.LoadingMode.
            if (LoadSerial) aCatalogHandler = new CatalogHandlerSerial(TargetURL.UriString);
            else aCatalogHandler = new CatalogHandlerParalel(TargetURL.UriString);

            aCatalogHandler.LoadCompleted += new EventHandler<CatalogLoadedEventArgs>(CatalogHandler_QueryCompleted);
            aCatalogHandler.LoadProgress += new EventHandler<CatalogLoadingEventArgs>(CatalogHandler_LoadProgress);
            
            // The query answers through the two events above. IsBusy is cleared in the completion
            // handler.
            aCatalogHandler.Query();
        }

        /// <summary>
        /// Copies the handler's remaining counts into properties with change notification.
        /// </summary>
        void CatalogHandler_LoadProgress(object sender, CatalogLoadingEventArgs e)
        {
            FoldersToComplete = e.FoldersToComplete;
            ServicesToComplete = e.ServicesToComplete;
        }

        void CatalogHandler_QueryCompleted(object sender, CatalogLoadedEventArgs e)
        {
            // Cleared first, so a later failure in building the rows does not block the next Load.
            IsBusy = false;
            List<MapResourcePickerResDef> aResult = new List<MapResourcePickerResDef>();

            
            
            // Catalog entries that do not implement IMapServiceInfo are skipped and produce no
            // row.
            foreach (var aS in e.Catalog.Services)
                if (aS is IMapServiceInfo)
                {
                    IMapServiceInfo aSI = (IMapServiceInfo)aS;
                    BasicMapResource aBMR = null;

                    // The reported layer type selects the resource class: tiled and image services
                    // get their own types, and AGSd or any other value falls back to a dynamic map
                    // service.
                    switch (aSI.LayerType)
                    {
                        case ResLayerType.AGSt:
                            aBMR = new TiledMapServiceLayerResource() { Name = ParseName(aSI), Url = aS.Url };
                            break;
                        case ResLayerType.AGSi:
                            aBMR = new ImageServiceLayerResource() { Name = ParseName(aSI), Url = aS.Url };
                            break;
                        case ResLayerType.AGSd:
                        default:
                            aBMR = new DynamicMapServiceLayerResource() { Name = ParseName(aSI), Url = aS.Url };
                            break;
                    }
                    
                    // ErrMessage stays empty for a valid service info and holds a fixed message
                    // otherwise. ToMapCallback points back to the base ToMap, so a row can add its
                    // resource to the map.
                    aResult.Add(new MapResourcePickerResDef()
                    {
                        MapResourceProxy = new MapResourceProxy(aBMR),
                        ServiceInfo = aSI,
                        ErrMessage = aSI.IsValid ? string.Empty: "podrobnosti se nepodařilo získat",
                        ToMapCallback = ToMap
                    });
                }

            // Only serial results are cached, which matches the read in Load, which also happens
            // only for serial loads.
            if (e.LoadingMode == CatalogLoadingMode.Serial) _Cache.AddData(e.Catalog.Url, aResult);


            // URLs already listed are compared after UrlHandler.CompleteUrl and without regard to
            // case. A new entry is named by the last path segment, for example a URL ending in
            // "/rest/services" gets the name "services".
            if (UrlCache.FirstOrDefault(x => UrlHandler.CompleteUrl(x.UriString).Equals(e.Catalog.Url, StringComparison.InvariantCultureIgnoreCase)) == null)
                UrlCache.Add(new UriDef(e.Catalog.Url, Path.GetFileName(e.Catalog.Url), string.Empty));

            SetOutput(e.Catalog.Url, aResult);
        }

        /// <summary>
        /// Sets source, total and URL first, then refreshes the filter so FilteredItems is counted
        /// against the new source.
        /// </summary>
        private void SetOutput(string cUrl, IList<MapResourcePickerResDef> cResult)
        {
            Output.Source = cResult;
            TotalItems = cResult.Count;
            OutputUrl = cUrl;

            ApplyFilter();
        }
        
        /// <summary>
        /// The lookup key is TargetFullUrl, while AddData stores e.Catalog.Url. A hit therefore
        /// needs the completed target URL to match the catalog URL, without regard to case.
        /// </summary>
        private bool TryLoadFromCache()
        {
            IList<MapResourcePickerResDef> aResult = _Cache.GetData(TargetFullUrl);
            if (aResult != null)
            {
                SetOutput(TargetFullUrl, aResult);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Prefers a non-blank document title; with no document info or a blank title, the service
        /// name is used.
        /// </summary>
        private string ParseName(IMapServiceInfo cServiceInfo)
        {
            if (cServiceInfo.DocumentInfo == null) return cServiceInfo.Name;
            if (!string.IsNullOrWhiteSpace(cServiceInfo.DocumentInfo.Title)) return cServiceInfo.DocumentInfo.Title;
            return cServiceInfo.Name;
        }

        private void ApplyFilter()
        {
            // View is null while Output has no source, for example right after Preload, so nothing
            // is refreshed or counted then.
            if (Output.View != null)
            {
                Output.View.Refresh();
                // Enumerates the refreshed view, so the count includes only rows the Filter
                // callback accepted.
                FilteredItems = Output.View.Cast<MapResourcePickerResDef>().Count();
            }
            
        }

        protected override void Filter(object sender, FilterEventArgs e)
        {
            bool aCondition = false;
            
            // With filtering off or a blank pattern, every row is shown.
            if (string.IsNullOrWhiteSpace(FilterPattern) || !UseFilter) aCondition = true;
            else
            {
                string aPattern = FilterPattern.ToLower();
                MapResourcePickerResDef aItem = e.Item as MapResourcePickerResDef;
                
                // A row passes if the pattern appears in any of its name, description, title,
                // comments or keywords. For example, the pattern "Road" matches the name "Main
                // roads".
                if (CheckPresence(aPattern, aItem.ServiceInfo.Name)) aCondition = true;
                if (CheckPresence(aPattern, aItem.ServiceInfo.ServiceDescription)) aCondition = true;

                if (aItem.ServiceInfo.DocumentInfo != null)
                {
                    if (CheckPresence(aPattern, aItem.ServiceInfo.DocumentInfo.Title)) aCondition = true;
                    if (CheckPresence(aPattern, aItem.ServiceInfo.DocumentInfo.Comments)) aCondition = true;
                    if (CheckPresence(aPattern, aItem.ServiceInfo.DocumentInfo.Keywords)) aCondition = true;
                }
            }

            e.Accepted = aCondition;
        }

        /// <summary>
        /// Case-insensitive substring test; a blank pattern or a blank text never matches.
        /// </summary>
        private bool CheckPresence(string cWhat, string cWithin)
        {
            if (string.IsNullOrWhiteSpace(cWhat) || string.IsNullOrWhiteSpace(cWithin)) return false;
            return cWithin.ToLower().Contains(cWhat.ToLower());
        }
        
        /// <summary>
        /// Runs from the base TargetURL setter on every target change. The completed URL is what
        /// the cache lookup uses.
        /// </summary>
        protected override void UpdateFullUrl()
        {
            TargetFullUrl = UrlHandler.CompleteUrl(TargetURL.UriString);
        }
        #endregion "Protected methods"
    }
}
