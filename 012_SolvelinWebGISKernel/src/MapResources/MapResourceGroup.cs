/*
 * Holds one named group of map resource proxies and manages their order and selection. Additions
 * go through AddResource, which inserts at a valid position or appends, then raises
 * OnResourceAdded. ReplaceResource reuses the old item's index. Selection lives in each proxy's
 * IsSelected flag. The selecting, clearing, switching and removing methods all read and write that
 * flag across MapResources.
 */
using Solvelin.WebGIS.Kernel.MapResources.MapResource;
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;
using Solvelin.WPFTools;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Solvelin.WebGIS.Kernel.MapResources
{
    public class MapResourceGroup : ViewModelBase
    {
        private string _GroupName;
        public string GroupName
        {
            get { return _GroupName; }
            set 
            { 
                _GroupName = value;
                this.NotifyPropertyChanged("GroupName");
            }
        }

        internal event EventHandler<MapResourceManagerResourceProxyEventArgs> OnResourceAdded;
        
        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set 
            { 
                _IsSelected = value;
                this.NotifyPropertyChanged("IsSelected");
            }
        }

        private ObservableCollection<MapResourceProxy> _MapResources = new ObservableCollection<MapResourceProxy>();
        public ObservableCollection<MapResourceProxy> MapResources
        {
            get { return _MapResources; }
            set { _MapResources = value; }
        }

        public bool ExcludeFromProject { get; set; }

        #region [Proxy Functions]

        public void AddResource(MapResourceProxy Resource)
        {
            AddResource(Resource, -1);
        }

        public void AddResource(MapResourceProxy Resource, int Position)
        {
            // Any position outside 0..Count-1, including the default -1, appends to the end.
            if (Position > -1 && Position < MapResources.Count)
            {
                MapResources.Insert(Position, Resource);
            }
            else
            {
                MapResources.Add(Resource);
            }

            // The event fires for both inserts and appends, so it also fires on every
            // ReplaceResource.
            if (this.OnResourceAdded != null)
                OnResourceAdded(this, new MapResourceManagerResourceProxyEventArgs(Resource));
        }

        public void ReplaceResource(MapResourceProxy OldResource, MapResourceProxy NewResource)
        {
            // The old index is taken before removal. Replacing the last of three items (index 2)
            // leaves two items, so 2 is not below Count and the new item is appended, which still
            // lands at position 2.
            int pPosition = FindResourcePosition(OldResource);
            if (pPosition > -1)
            {
                RemoveResource(OldResource);
                AddResource(NewResource, pPosition);
                return;
            }
            // If the old resource is absent, the new one is simply appended.
            AddResource(NewResource);
        }

        private MapResourceProxy FindResourceProxy(BasicMapResource cTarget)
        {
            return this.MapResources.Where(x => x.TargetObject == cTarget).FirstOrDefault();
        }

        private void RemoveResource(MapResourceProxy cResource)
        {
            if (cResource != null && this.MapResources.Contains(cResource))
            {
                this.MapResources.Remove(cResource);
            }
        }

        public void RemoveSelectedResources()
        {
            // Looping over the snapshot array from GetSelectedResources lets items be removed from
            // MapResources inside the loop.
            foreach (MapResourceProxy pRes in GetSelectedResources())
            {
                if (pRes.IsSelected)
                {
                    RemoveResource(pRes);
                }
            }
        }

        public void SelectResource(MapResourceProxy Resource, bool Force, bool ClearSelection)
        {
            int PreSelectionCount = GetSelectedResources().Length;
            if (ClearSelection)
                ClearResourceSelection(Resource);
            int PostSelectionCount = GetSelectedResources().Length;
            if (Force)
            {
                Resource.IsSelected = true;
                return;
            }

            // Worked case: A and B are selected and A is clicked with ClearSelection. The count is
            // 2 before and 1 after B is cleared, so the counts differ and A stays selected. If
            // only A is selected, the counts are equal (1 and 1) and A toggles off. A click
            // without clearing always toggles.
            if (PreSelectionCount > 0 && Resource.IsSelected == true && (PostSelectionCount - PreSelectionCount) != 0)
            {
                return;
            }
            else
            {
                Resource.IsSelected = !Resource.IsSelected;
            }

        }

        public void ClearResourceSelection(MapResourceProxy ExResource)
        {
            foreach (MapResourceProxy pR in this.MapResources)
            {
                if (pR != ExResource)
                    pR.IsSelected = false;
            }
        }

        public void SwitchResourceSelection()
        {
            foreach(MapResourceProxy pRes in this.MapResources)
            {
                pRes.IsSelected = !pRes.IsSelected;
            }
        }

        public MapResourceProxy[] GetSelectedResources()
        {
            return this.MapResources.Where(pG => pG.IsSelected).ToArray();
        }

        /// <summary>
        /// Matches by reference and returns the zero-based index, or -1 if the resource is not
        /// found.
        /// </summary>
        public int FindResourcePosition(MapResourceProxy Resource)
        {
            int i = 0;
            foreach (MapResourceProxy pR in MapResources)
            {
                if (pR == Resource)
                    return i;
                i++;
            }
            return -1;
        }

        /// <summary>
        /// ResourceIndex must be valid, and ResourceIndex + Delta must fall within 0..Count-1. For
        /// [A,B,C] with index 0 and delta 1, A is removed, giving [B,C], then reinserted at 1,
        /// giving [B,A,C].
        /// </summary>
        internal void ChangeResourceOffset(int ResourceIndex, int Delta)
        {
            MapResourceProxy pRes = MapResources[ResourceIndex];
            MapResources.Remove(pRes);
            MapResources.Insert(ResourceIndex + Delta, pRes);
        }
        #endregion
    }
}
