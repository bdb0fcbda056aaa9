/*
 * Produces a flat, searchable view of every map resource in the groups passed to the constructor.
 * Setting FilterPattern or turning Visibility on rebuilds FilterOutput, which pairs each matching
 * resource with its group name. A blank pattern lets every resource through. Otherwise a resource
 * matches when the pattern occurs in its Name or Url, ignoring case.
 */
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;
using Solvelin.WPFTools;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Solvelin.WebGIS.Kernel.MapResources
{
    public class MapResourceFilter : ViewModelBase
    {
        private bool _Visibility;
        public bool Visibility
        {
            get { return _Visibility; }
            set 
            { 
                _Visibility = value; 
                this.NotifyPropertyChanged("Visibility");
                // Only showing the filter recomputes the output; hiding it leaves the last
                // FilterOutput in place.
                if (value)
                    RefreshOutput();
            }
        }

        private string _FilterPattern;
        public string FilterPattern
        {
            get { return _FilterPattern; }
            set 
            { 
                _FilterPattern = value;
                this.NotifyPropertyChanged("FilterPattern");
                // A non-blank pattern forces the filter visible, which already refreshes, so the
                // RefreshOutput below runs a second pass. A blank pattern still refreshes so that
                // all resources are shown.
                if (!string.IsNullOrWhiteSpace(value))
                    Visibility = true;
                RefreshOutput();
            }
        }

        private ObservableCollection<MapResourceGroup> _MapResourceGroups;
        private IEnumerable<MapResourceFilterUnit> _FilterOutput;
        public IEnumerable<MapResourceFilterUnit> FilterOutput
        {
            get { return _FilterOutput; }
            set 
            { 
                _FilterOutput = value;
                this.NotifyPropertyChanged("FilterOutput");
            }
        }

        public MapResourceFilter(ObservableCollection<MapResourceGroup> cMapResourceGroups)
        {
            _MapResourceGroups = cMapResourceGroups;
        }

        internal void RefreshOutput()
        {
            if (string.IsNullOrWhiteSpace(FilterPattern))
            {

                // The LINQ query is deferred, so it is evaluated when FilterOutput is enumerated
                // and reflects the groups present at that moment.
                FilterOutput = from x in _MapResourceGroups
                               from z in x.MapResources
                               select new MapResourceFilterUnit(x, z);
                return;
            }

            // FilterResource reads FilterPattern at enumeration time, so the pattern in effect
            // then is the one applied.
            FilterOutput = from x in _MapResourceGroups
                           from z in x.MapResources.Where(y => FilterResource(y))
                           select new MapResourceFilterUnit(x, z);
        }

        private bool FilterResource(MapResourceProxy cMapResourceProxy)
        {
            bool ret = false;
            // Both sides are lowered, so the pattern "ROAD" matches the name "Main road". Name and
            // Url must be non-null, because ToLower is called on both.
            string pattern = this.FilterPattern.ToLower();
            BasicMapResource pTarget = cMapResourceProxy.TargetObject;
            if (pTarget.Name.ToLower().Contains(pattern))
                ret = true;
            if (pTarget.Url.ToLower().Contains(pattern))
                ret = true;

            return ret;
        }
    }

    public class MapResourceFilterUnit
    {
        public string GroupName { get; private set; }
        public MapResourceProxy MapResourceProxy { get; private set; }
        public MapResourceFilterUnit(MapResourceGroup cMapResourceGroup, MapResourceProxy cMapResourceProxy)
        {
            GroupName = cMapResourceGroup.GroupName;
            MapResourceProxy = cMapResourceProxy;
        }
    }
}
