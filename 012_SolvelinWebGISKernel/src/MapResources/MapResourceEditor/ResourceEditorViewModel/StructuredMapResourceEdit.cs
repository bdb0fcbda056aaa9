using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;
using Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor.ResourceSubLayers;
using Solvelin.WebGIS.Kernel.Project.Definitions;
using Solvelin.WPFTools.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor.ResourceEditorViewModel
{
    /// <summary>
    /// Bázová třída odvozená od BasicMapResourceEdit pro zdroje využívající subLayer manager
    /// </summary>
    public abstract class StructuredMapResourceEdit: BasicMapResourceEdit
    {
        /// <summary>
        /// Sublayers as delivered by the manager; null until a load succeeds, and null again after
        /// a failed load.
        /// </summary>
        private ObservableCollection<MapResourceSubLayer> _SubLayers = null;
        /// <summary>
        /// Subset of SubLayers without child sublayers, rebuilt on each successful load.
        /// </summary>
        private ObservableCollection<MapResourceSubLayer> _ValidSublayers = null;
        /// <summary>
        /// Created on the first load and reused afterwards, so its event handlers are attached only
        /// once.
        /// </summary>
        private SubLayerManagerBase _SubLayerManager = null;

        #region Properties

        public ObservableCollection<MapResourceSubLayer> SubLayers
        {
            get { return _SubLayers; }
            set { _SubLayers = value; NotifyPropertyChanged("SubLayers"); }
        }
        public ObservableCollection<MapResourceSubLayer> ValidSublayers
        {
            get { return _ValidSublayers; }
            set { _ValidSublayers = value; NotifyPropertyChanged("ValidSublayers"); }
        }

        #endregion

        #region Abstract cast

        protected abstract SubLayerManagerBase InitializeSubLayerManager();

        #endregion

        #region Commands

        public ICommand StructuredMapResourceEditDefaultCommand { get; set; }

        private void StructuredMapResourceEditDefault(Object Param)
        {
            // The parameter's text picks the action: "ClearV" clears visibility, "ClearF" clears
            // filtering, "LoadSubLayers" starts a load, and any other text does nothing. A null
            // parameter throws at ToString.
            switch (Param.ToString())
            {
                case "ClearV":
                    ClearSubLayerSettings(true, false);
                    break;
                case "ClearF":
                    ClearSubLayerSettings(false, true);
                    break;
                // The command does not use the result returned by the load.
                case "LoadSubLayers": LoadSubLayers();
                    break;
            }
        }

        private bool StructuredMapResourceEditDefaultCanExecute(Object Param)
        {
            return true;
        }
        #endregion

        #region Constructor

        public StructuredMapResourceEdit()
        {
            // The command is always executable; the view passes the action name as its parameter.
            this.StructuredMapResourceEditDefaultCommand = new GeneralCommand(new Action<Object>(this.StructuredMapResourceEditDefault), new Func<Object, Boolean>(this.StructuredMapResourceEditDefaultCanExecute));
        }

        #endregion

         #region Methods

        /// <summary>
        /// Požádá manager o načtení subLayers.
        /// Jestliže je nastavena CurrentResource vytvoří nové a načte sublayery.
        /// V případě nového podkladu podle potřeby využije mastera.
        /// V CurrentResource aktualizuje visLayers, filterLayers, subLayerNamesMapping a HasDefaultVisibleLayers
        /// </summary>
        /// <returns></returns>
        protected MapResourceEditResult LoadSubLayers()
        {
            BasicMapResource rResource = null;
            Boolean bIsNew = false;
            // With no current resource, a Basic resource is built just for loading. It is returned
            // in the result and is not assigned to CurrentResource.
            if (CurrentResource == null)
            {
                MapResourceEditResult rRes = CreateResource(ResourceCreationMode.Basic);
                if (rRes.HasError) { return rRes; }
                rResource = rRes.MapResource;
                bIsNew = true;
            }
            else
            {
                rResource = CurrentResource;
            }
            
            if (rResource is IStructuredMapResource)
            {
                IStructuredMapResource rISMR = (IStructuredMapResource)rResource;
                if (bIsNew && MasterResource != null && MasterResource is IStructuredMapResource)
                {
                    IStructuredMapResource rISMRM = (IStructuredMapResource)MasterResource;
                    rISMR.SubLayerNamesMapping = rISMRM.SubLayerNamesMapping;
                    rISMR.CopyrightMapping = rISMRM.CopyrightMapping;
                    rISMR.MetadataMapping = rISMRM.MetadataMapping;
                }

                if (this._SubLayerManager == null) 
                {
                    this._SubLayerManager = InitializeSubLayerManager();
                    this._SubLayerManager.OnInit += SubLayerManager_OnInit;
                    this._SubLayerManager.OnInitFailed += SubLayerManager_OnInitFailed;
                }
                // IsBusy stays true until the manager raises OnInit or OnInitFailed. A resource
                // that is not structured skips loading and is still returned without error.
                this.IsBusy = true;
                this._SubLayerManager.LoadSubLayers(rISMR);
            }
            return new MapResourceEditResult() { MapResource = rResource };
        }

        /// <summary>
        /// Po dokončení načtení subLayers,1.
        /// Zavolá se valid subLayers.
        /// Nastaví se HasDefaultVisibleLayers pro IStructuredMapResource
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SubLayerManager_OnInit(object sender, EventArgs e)
        {
            this.IsBusy = false;
            // SubLayers now refers to the manager's collection, so edits made through the view
            // change the manager's items too.
            this.SubLayers = this._SubLayerManager.SubLayers;

            // Example: a parent sublayer with two children gives a ValidSublayers that holds only
            // the two children.
            this.ValidSublayers = new ObservableCollection<MapResourceSubLayer>(this.SubLayers.Where(x => x.HasSublayers == false));
            // The flag goes only to CurrentResource; when that is null or not structured, nothing
            // is recorded.
            if (CurrentResource is IStructuredMapResource)
            {
                ((IStructuredMapResource)CurrentResource).HasDefaultVisibleLayers = this._SubLayerManager.ResourceHasDefaultVisibleSubLayers;
            }
        }

        private void SubLayerManager_OnInitFailed(object sender, EventArgs e)
        {
            // Only SubLayers is cleared; ValidSublayers keeps its previous contents.
            this.IsBusy = false;
            this.SubLayers = null;
        }

        /// <summary>
        /// Do předaného Resource kontroluje VisibleLayers, FilteredLayers, SubLayerNamesMapping, CopyrightMapping a MetadataMapping.
        /// Využití pro načtený subLayers a master.
        /// </summary>
        protected void CheckSubLayerSettings(IStructuredMapResource Resource)
        {
            // Loaded sublayers take precedence: each list and dictionary is rebuilt from their
            // current flags and texts.
            if (this.SubLayers != null)
            {
                List<String> vl = new List<String>();
                List<String> fl = new List<String>();
                Dictionary<String, String> sn = new Dictionary<String, String>();
                Dictionary<String, XCopyright> sc = new Dictionary<String, XCopyright>();
                Dictionary<String, XMetadata> sm = new Dictionary<String, XMetadata>();
                foreach (MapResourceSubLayer msl in this.SubLayers)
                {
                    if (msl.IsVisible) { vl.Add(msl.InternalID); }
                    if (msl.IsFiltered) { fl.Add(msl.InternalID); }
                    // An alias is stored only when it differs from the original name.
                    // Dictionary.Add throws if two sublayers share an InternalID.
                    if (!String.IsNullOrEmpty(msl.Alias) && msl.OrigName != msl.Alias) { sn.Add(msl.InternalID, msl.Alias); }
                    if (!String.IsNullOrEmpty(msl.Copyright)) { sc.Add(msl.InternalID, new XCopyright(msl.Copyright)); }
                    if (!String.IsNullOrEmpty(msl.Metadata)) { sm.Add(msl.InternalID, new XMetadata(msl.Metadata)); } 
                }
                // Empty collections become null, with one exception for visible layers. With no
                // visible sublayer the list is null unless the resource has default visible
                // layers, in which case an empty list is kept. Example: zero visible and
                // HasDefaultVisibleLayers true gives an empty list; false gives null.
                Resource.VisibleLayers = vl.Count == 0 && !Resource.HasDefaultVisibleLayers? null: vl;
                Resource.FilteredLayers = fl.Count > 0? fl: null;
                Resource.SubLayerNamesMapping = sn.Count > 0? sn: null;
                Resource.CopyrightMapping = sc.Count > 0 ? sc : null;
                Resource.MetadataMapping = sm.Count > 0 ? sm : null;
            }
            else
            {
                // Without loaded sublayers, settings come from CurrentResource when a different
                // resource, such as a new Full build, is being refreshed. When Resource is
                // CurrentResource itself, or there is no current resource, the master's settings
                // are used instead.
                if (Resource != this.CurrentResource && this.CurrentResource != null && this.CurrentResource is IStructuredMapResource)
                {
                    IStructuredMapResource rISmr = (IStructuredMapResource)this.CurrentResource;
                    // ToList and ToDictionary give the target new collections. A null source value
                    // leaves the target's value unchanged.
                    if (rISmr.VisibleLayers != null) { Resource.VisibleLayers = rISmr.VisibleLayers.ToList(); }
                    if (rISmr.FilteredLayers != null) { Resource.FilteredLayers = rISmr.FilteredLayers.ToList(); }
                    if (rISmr.SubLayerNamesMapping != null) { Resource.SubLayerNamesMapping = rISmr.SubLayerNamesMapping.ToDictionary(v => v.Key, v => v.Value); }
                    if (rISmr.CopyrightMapping != null) { Resource.CopyrightMapping = rISmr.CopyrightMapping.ToDictionary(v => v.Key, v => v.Value); }
                    if (rISmr.MetadataMapping != null) { Resource.MetadataMapping = rISmr.MetadataMapping.ToDictionary(v => v.Key, v => v.Value); }
                }
                else if(this.MasterResource != null && this.MasterResource is IStructuredMapResource)
                {
                     IStructuredMapResource rISmr = (IStructuredMapResource)this.MasterResource;
                    if (rISmr.VisibleLayers != null) { Resource.VisibleLayers = rISmr.VisibleLayers.ToList(); }
                    if (rISmr.FilteredLayers != null) { Resource.FilteredLayers = rISmr.FilteredLayers.ToList(); }
                    if (rISmr.SubLayerNamesMapping != null) { Resource.SubLayerNamesMapping = rISmr.SubLayerNamesMapping.ToDictionary(v => v.Key, v => v.Value); }
                    if (rISmr.CopyrightMapping != null) { Resource.CopyrightMapping = rISmr.CopyrightMapping.ToDictionary(v => v.Key, v => v.Value); }
                    if (rISmr.MetadataMapping != null) { Resource.MetadataMapping = rISmr.MetadataMapping.ToDictionary(v => v.Key, v => v.Value); }
                }
            }
        }

        /// <summary>
        /// Nastaví isVisible resp. isFiltered vrstvám na false
        /// </summary>
        private void ClearSubLayerSettings(Boolean ClearV, Boolean ClearF)
        {
            // Does nothing before sublayers are loaded. The cleared flags reach the resource only
            // at the next CheckSubLayerSettings.
            if (this.SubLayers != null)
            {
                foreach(MapResourceSubLayer msl in this.SubLayers)
                {
                    if (ClearV) { msl.IsVisible = false; }
                    if (ClearF) { msl.IsFiltered = false; }
                }
            }
        }
        #endregion
    }
}
