/*
 * Builds a searchable list of the maps and layers known to the GIS kernel and opens the map of a
 * chosen entry. Filter walks every map, its layers and the sublayers of structured layers, and
 * publishes the matching rows through FilterOutput. Changing FilterPattern alone does not refresh
 * the list. Filter runs only when UseFilter is changed or when the Enter command fires while the
 * filter is already on. OpenMap uses the kernel's map manager to make the chosen map active.
 */
using Solvelin.WebGIS.Kernel;
using Solvelin.WPFTools.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Solvelin.WebGIS.App.MapLayers
{
    public class MapLayerManager : Solvelin.WPFTools.ViewModelBase
    {
        #region Props

        private GISKernel _GISKernel;

        private bool _UseFilter;

        /// <summary>
        /// Setting this only raises change notification; the list is rebuilt later by the Enter
        /// command or by toggling UseFilter.
        /// </summary>
        public string FilterPattern
        {
            get
            {
                return _FilterPattern;
            }
            set
            {
                if (!object.Equals(value, _FilterPattern))
                {
                    _FilterPattern = value;
                    NotifyPropertyChanged(() => this.FilterPattern);
                }
            }
        }

        /// <summary>
        /// A real change reruns Filter, so switching the filter off at once lists every map and
        /// layer again.
        /// </summary>
        public bool UseFilter
        {
            get
            {
                return _UseFilter;
            }
            set
            {
                if (!object.Equals(value, _UseFilter))
                {
                    _UseFilter = value;
                    NotifyPropertyChanged(() => this.UseFilter);
                    Filter();
                }
            }
        }

        private IEnumerable<MapLayerInfo> _FilterOutput;
        /// <summary>
        /// Stays null until Filter has run once, because the constructor does not call it.
        /// </summary>
        public IEnumerable<MapLayerInfo> FilterOutput
        {
            get
            {
                return _FilterOutput;
            }
            set
            {
                if (!object.Equals(value, _FilterOutput))
                {
                    _FilterOutput = value;
                    NotifyPropertyChanged(() => this.FilterOutput);
                }
            }
        }

        public RelayCommand<KeyEventArgs> MapLayerManagerKeyEnterCommand { get; set; }

        // Provedení příkazu MapLayerManagerKeyEnter
        private void MapLayerManagerKeyEnter(KeyEventArgs cParam)
        {
            // When the filter is off, turning it on is enough, because the UseFilter setter
            // already calls Filter.
            if(UseFilter)
            {
                Filter();
            }
            else
            {
                UseFilter = true;
            }
        }

        // Stanoví, zda je možné příkaz MapLayerManagerKeyEnter provést
        private bool MapLayerManagerKeyEnterCanExecute(object cParam)
        {
            return true;
        }

        public RelayCommand<MapLayerInfo> MapLayerManagerOpenMapCommand { get; set; }

        // Provedení příkazu MapLayerManagerOpenMap
        internal void MapLayerManagerOpenMap(MapLayerInfo cParam)
        {
            // Activates the map by its id; the layer and sublayer details of the row are not used
            // here.
            _GISKernel.MapManager.SetActiveMap(cParam.MapId);
        }

        // Stanoví, zda je možné příkaz MapLayerManagerOpenMap provést
        private bool MapLayerManagerOpenMapCanExecute(object cParam)
        {
            return true;
        }


        #endregion

        private string _FilterPattern = string.Empty;

        public MapLayerManager(GISKernel cGISKernel)
        {
            //Zaregistrování příkazu
            MapLayerManagerKeyEnterCommand = new RelayCommand<KeyEventArgs>(MapLayerManagerKeyEnter, MapLayerManagerKeyEnterCanExecute);
            MapLayerManagerOpenMapCommand = new RelayCommand<MapLayerInfo>(MapLayerManagerOpenMap, MapLayerManagerOpenMapCanExecute);

            _GISKernel = cGISKernel;
        }

        /// <summary>
        /// Matching is case-insensitive substring search. With UseFilter off the pattern is empty,
        /// which every name contains, so each layer matches.
        /// </summary>
        private void Filter()
        {
            List<MapLayerInfo> cLIs = new List<MapLayerInfo>();
            var filterPat = UseFilter ? this.FilterPattern.ToLower() : string.Empty;

            foreach (var map in _GISKernel.MapManager.Maps)
            {
                var matchMap = map.MapName.ToLower().Contains(filterPat);
                // Uninitialized maps have no live layer list yet, so their initial layer
                // definitions are searched instead.
                foreach (var layer in map.Map.Initialized ? map.Map.Layers.ToList() : map.Map.InitialMapLayers.ToList())
                {
                    var matchLayer = false;
                    var matchSubLayers = new List<string>();

                    if (layer.LayerName.ToLower().Contains(filterPat))
                    {
                        matchLayer = true;
                    }
                    if (layer.CheckUrl != null && layer.CheckUrl.ToLower().Contains(filterPat))
                    {
                        matchLayer = true;
                    }
                    if (layer is Kernel.Map.LayerProxy.StructuredLayerProxy)
                    {
                        var lyr = (Kernel.Map.LayerProxy.StructuredLayerProxy)layer;
                        foreach (var sublayer in lyr.SubLayers)
                        {
                            var matchSubLayer = sublayer.LayerName.ToLower().Contains(filterPat);
                            // On a structured layer that has its own filter applied, a sublayer
                            // hidden by that filter never counts as a match.
                            if(lyr.FilterApplied && !lyr.FilteredSubLayers.Contains(sublayer))
                            {
                                matchSubLayer = false;
                            }
                            if(matchSubLayer)
                            {
                                matchSubLayers.Add(sublayer.LayerName);
                                matchLayer = true;
                            }
                        }
                    }
                    if (matchLayer)
                    {
                        // A map gets a map-only row only when its name matches and none of its
                        // layers do. For example, pattern "road" with map "Roads" holding layer
                        // "Rivers" gives one map row, but a layer "Roadnet" gives just that layer
                        // row.
                        matchMap = false;
                        cLIs.Add(new MapLayerInfo
                        {
                            MapId = map.MapID,
                            MapName = map.MapName,
                            LayerUrl = layer.CheckUrl,
                            LayerName = layer.LayerName,
                            SubLayerNames = string.Join("\n", matchSubLayers),
                        });
                    }
                }
                if (matchMap)
                {
                    cLIs.Add(new MapLayerInfo
                    {
                        MapId = map.MapID,
                        MapName = map.MapName,
                    });
                }
            }

            // Map-only rows have a null LayerName, so they sort before the layer rows of a map
            // with the same name.
            FilterOutput = cLIs.OrderBy(x => x.MapName).ThenBy(x => x.LayerName);
        }

    }
}
