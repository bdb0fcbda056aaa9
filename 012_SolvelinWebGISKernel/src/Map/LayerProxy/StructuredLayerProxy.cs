using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Solvelin.WebGIS.Kernel.General;
using Solvelin.WebGIS.Kernel.Project;
using Solvelin.WebGIS.Kernel.Project.Definitions;
using ESRI.ArcGIS.Client;


namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
    /// <summary>
    /// Položky v TOC, které se vztahují k jednotlivým SubLayers
    /// </summary>
    public abstract class StructuredLayerProxy : ServiceLayerProxy
    {        
        #region events
        public event EventHandler PostInitializationComplete;
        /// <summary>
        /// Raised by SelectAllSubLayers with an event args whose TargetSubLayer is not set, so
        /// handlers cannot count on a target there.
        /// </summary>
        public event EventHandler<SubLayerEventArgs> OnSubLayerSelectionChanged;
        /// <summary>
        /// Raised at once for each single sublayer change, while the refresh of the layer itself
        /// waits for the refresh unit to expire.
        /// </summary>
        public event EventHandler<SubLayerEventArgs> OnSubLayerVisibilityChanged;
        #endregion

        #region fields
        /// <summary>
        /// Every sublayer of the service; the searches, counts and bulk operations below all walk
        /// this collection.
        /// </summary>
        protected ObservableCollection<SubLayer> _SubLayers = new ObservableCollection<SubLayer>();
        /// <summary>
        /// Kept in step with each sublayer's IsSelected by the selection methods below, which never
        /// add the same sublayer twice.
        /// </summary>
        protected ObservableCollection<SubLayer> _SelectedSubLayers = new ObservableCollection<SubLayer>();
        /// <summary>
        /// Maintained by SubLayer_OnIsFilterChanged, which adds a sublayer when its IsFiltered
        /// turns true and removes it when it turns false.
        /// </summary>
        protected ObservableCollection<SubLayer> _FilteredSubLayers = new ObservableCollection<SubLayer>();
        private bool _FilterApplied;
        private bool _AdvancedSettingEnabled;
        /// <summary>
        /// Decides whether names in the mapping lists and dictionaries are resolved to sublayer IDs
        /// by ID or by alias; it is passed to every GetLayerIDs call in PostInitialization.
        /// </summary>
        private PostInitializationMappingMode _PostInitMappingMode;
        public enum PostInitializationMappingMode
        {
            ID, Alias
        }
        /// <summary>
        /// Open batch of sublayers whose visibility changed; it is null whenever no batch is
        /// waiting.
        /// </summary>
        private LayerProxyRefreshUnit _RefreshUnit;

        #endregion

        #region constructors

        public StructuredLayerProxy(Layer cLayer)
            : base(cLayer)
        {
        }

        #endregion

        #region properties

        /// <summary>
        /// Flags that "Filter" panel should be visible in Toc
        /// </summary>
        public bool FilterApplied
        {
            get
            {
                return _FilterApplied;
            }
            set
            {
                // Assigning, even the same value again, notifies bindings and re-runs FilterApply
                // over all sublayers.
                _FilterApplied = value;
                NotifyPropertyChanged("FilterApplied");
                FilterApply();
            }
        }

        public bool AdvancedSettingsEnabled
        {
            get
            {
                return _AdvancedSettingEnabled;
            }
            set
            {
                _AdvancedSettingEnabled = value;
                NotifyPropertyChanged("AdvancedSettingsEnabled");
            }
        }

        public ObservableCollection<SubLayer> SubLayers
        {
            get
            {
                return _SubLayers;
            }
            set
            {
                // Replacing the collection does not subscribe the new sublayers to this proxy;
                // InitializeSubLayers must run for them.
                _SubLayers = value;
                NotifyPropertyChanged("SubLayers");
            }
        }

        /// <summary>
        /// Vrací kolekci SubLayers, které mají IsVisible = true
        /// </summary>
        public IList<SubLayer> VisibleSubLayers
        {
            get
            {
                // Builds a new list on each read, so it reflects the current IsVisible flags but
                // is not updated by later changes.
                return SubLayers.Where(pSubLayer => pSubLayer.IsVisible).ToList();
            }
        }

        /// <summary>
        /// Kolekce "checkboxů" vybraných v TOC
        /// </summary>
        public ObservableCollection<SubLayer> SelectedSubLayers
        {
            get
            {
                return _SelectedSubLayers;
            }
            set
            {
                _SelectedSubLayers = value;
            }
        }

        /// <summary>
        /// Kolekce vrstev filtrované pomocí CQL filtru (WMS-T služby)
        /// </summary>
        public ObservableCollection<SubLayer> FilteredSubLayers
        {
            get
            {
                return _FilteredSubLayers;
            }
            set
            {
                _FilteredSubLayers = value;
            }
        }

        /// <summary>
        /// Informuje systém o existenci default SubLayers
        /// </summary>
        public bool HasDefaultVisibleLayers
        {
            get
            {
                // Calls the subclass's GetDefaultVisibleLayers on every read rather than caching
                // the result.
                if (GetDefaultVisibleLayers().Length > 0)
                    return true;

                return false;
            }
        }
        #endregion

        #region Slovniky

        /// <summary>
        /// Převodní tabulka jmen SubLayers, defaultní jména vrstev se vymění za Aliasy definované ve služebním souboru
        /// </summary>
        public Dictionary<string, string> SubLayerNamesMapping
        {
            get;
            set;
        }

        /// <summary>
        /// Převodní tabulka určující ke kterým SubLayers se přiřadí definované Copyrights
        /// </summary>
        public Dictionary<string, XCopyright> CopyrightMapping
        {
            get;
            set;
        }

        /// <summary>
        /// Převodní tabulka určující ke kterým SubLayers se přiřadí definované Metadata
        /// </summary>
        public Dictionary<string, XMetadata> MetadataMapping
        {
            get;
            set;
        }

        /// <summary>
        /// Seznam vrstev, které mají být zachovány ve Visible stavu
        /// </summary>
        public List<string> CustomVisibleSubLayers
        {
            get;
            set;
        }

        /// <summary>
        /// Seznam vrstev, ke kterým se provádí filtrace (WMS-T)
        /// </summary>
        public List<string> CustomFilteredSubLayers
        {
            get;
            set;
        }

        public PostInitializationMappingMode PostInitMappingMode
        {
            get
            {
                return _PostInitMappingMode;
            }
            set
            {
                _PostInitMappingMode = value;
            }
        }
        #endregion


        #region methods

        internal override void CheckScaleVisiblity(double CurrentScale)
        {
            // The proxy counts as scale-visible when it has no sublayers, or when at least one
            // sublayer is visible at CurrentScale after each sublayer has rechecked itself.
            if (SubLayers.Count == 0)
            {
                IsScaleVisible = true;
                return;
            }
            foreach (SubLayer sl in SubLayers)
            {
                sl.CheckScaleVisiblity(CurrentScale);
            }

            IsScaleVisible = SubLayers.Where(x => x.IsScaleVisible).Count() > 0;
        }

        
        /// <summary>
        /// Umožňuje iniciovat SubLayers až po načtení Toc.Layers. Jedná se o prostý callback, který je volán z BGwLoader.
        /// </summary>
        protected void PostInitTocProperties()
        {
            // Handlers are attached first so the sublayers are already wired to this proxy when
            // PostInitialization starts changing their visibility and filter flags.
            InitializeSubLayers();
            PostInitialization();
        }

        internal override void PostInitialization()
        {
            base.PostInitialization();

            // Aplikovat Custom viditelnost Vrstev
            if (CustomVisibleSubLayers != null)
            {
                // Vsechny vypnout
                if (CustomVisibleSubLayers.Count == 0)
                {
                    // A non-null but empty list turns every sublayer off; a null list leaves the
                    // service defaults untouched.
                    foreach (SubLayer sl in SubLayers)
                    {
                        sl.IsVisible = false;
                    }
                }
                // aplikovat v jednotkach definovane
                else
                {
                    // Only the difference to the service defaults is applied: with defaults {1, 2}
                    // and custom {2, 3}, sublayer 1 is turned off, 3 is turned on and 2 is left
                    // alone. IDs with no matching sublayer are skipped.
                    List<int> tCustomLayers = new List<int>(GetLayerIDs(CustomVisibleSubLayers, PostInitMappingMode));
                    List<int> tDefaultLayers = new List<int>(GetDefaultVisibleLayers());

                    // Vypnout None

                    foreach (int tlayer in tDefaultLayers)
                    {
                        if (!tCustomLayers.Contains(tlayer))
                        {
                            SubLayer dSubLayer = FindSubLayer(tlayer);

                            if (dSubLayer != null)
                                dSubLayer.IsVisible = false;
                        }
                    }
                    // Zapnout definovane
                    foreach (int tlayer in tCustomLayers)
                    {
                        if (!tDefaultLayers.Contains(tlayer))
                        {
                            SubLayer dSubLayer = FindSubLayer(tlayer);

                            if (dSubLayer != null)
                                dSubLayer.IsVisible = true;
                        }
                    }

                }
            }

            // Aplikovat Custom Filter
            if (CustomFilteredSubLayers != null && CustomFilteredSubLayers.Count > 0)
            {
                // The filter is switched on only when the names match some but not all sublayers;
                // with 4 sublayers, 0 or 4 matches leave FilterApplied unchanged.
                List<int> tFilteredLayers = new List<int>(GetLayerIDs(CustomFilteredSubLayers, PostInitMappingMode));

                if (tFilteredLayers.Count > 0 && tFilteredLayers.Count < SubLayers.Count)
                {
                    foreach (int lCustomFiltered in tFilteredLayers)
                    {
                        SubLayer _SubLayer = FindSubLayer(lCustomFiltered);
                        _SubLayer.IsFiltered = true;
                    }
                    // Assigning FilterApplied runs FilterApply, which hides unmatched sublayers
                    // from the TOC, turns them off and clears their selection.
                    this.FilterApplied = true;
                }
            }
            // Also runs when FilterApplied was already true before PostInitialization, turning off
            // every visible sublayer that is not marked IsFiltered.
            if (FilterApplied)
            {
                foreach (SubLayer sl in SubLayers)
                {
                    if (sl.IsVisible == true && sl.IsFiltered == false)
                        sl.IsVisible = false;
                }
            }

            #region Aliasy z projektu
            if (SubLayerNamesMapping != null && SubLayerNamesMapping.Count > 0)
            {
                List<string> tSourceNames = new List<string>(SubLayerNamesMapping.Keys);
                // The loop pairs tLayerIDs[i] with tSourceNames[i] by position, so the result is
                // read as one entry per key in key order, and values below zero are skipped.
                List<int> tLayerIDs = new List<int>(GetLayerIDs(tSourceNames, PostInitMappingMode, true));

                for (int i = 0; i < tLayerIDs.Count; i++)
                {
                    // An alias that is null, empty or whitespace keeps the sublayer's existing
                    // LayerName.
                    if (tLayerIDs[i] > -1 && string.IsNullOrWhiteSpace((string)SubLayerNamesMapping[tSourceNames[i]]) == false)
                    {
                        SubLayer tSubLayer = FindSubLayer(tLayerIDs[i]);
                        tSubLayer.LayerName = (string)SubLayerNamesMapping[tSourceNames[i]];
                    }
                }
            }

            #endregion

            #region Metadata
            if (MetadataMapping != null && MetadataMapping.Count > 0)
            {
                List<string> tNames = new List<string>(MetadataMapping.Keys);
                List<int> tLayerIDs = new List<int>(GetLayerIDs(tNames, PostInitMappingMode, true));

                for (int i = 0; i < tLayerIDs.Count; i++)
                {
                    if (tLayerIDs[i] > -1)
                    {
                        SubLayer tSubLayer = FindSubLayer(tLayerIDs[i]);
                        // Each matched sublayer gets a new MetadataUnit built from the entry's
                        // Uri, replacing any one it had.
                        tSubLayer.Metadata = new MetadataUnit((string)MetadataMapping[tNames[i]].Uri);
                    }
                }
            }
            #endregion

            #region Copyrights
            // Nastaveni Copyrights z globalniho definicniho souboru
            if (CopyrightMapping != null && CopyrightMapping.Count > 0)
            {
                List<string> tNames = new List<string>(CopyrightMapping.Keys);
                List<int> tLayerIDs = new List<int>(GetLayerIDs(tNames, PostInitMappingMode, true));

                for (int i = 0; i < tLayerIDs.Count; i++)
                {
                    if (tLayerIDs[i] > -1)
                    {
                        SubLayer tSubLayer = FindSubLayer(tLayerIDs[i]);

                        foreach (string tCR in CopyrightMapping[tNames[i]].CopyrightValues)
                        {
                            tSubLayer.Copyright.AddValue(tCR);
                        }
                    }
                }
            }

            if (PostInitializationComplete != null)
                PostInitializationComplete(this, new EventArgs());
            #endregion


        }

        protected void SetFilterDriverVisibility()
        {
            // The filter control is offered only when there is more than one sublayer.
            this.FilterDriverVisibility = SubLayers.Count > 1;
        }


        /// <summary>
        /// Subscribes this proxy to five events of each sublayer present in _SubLayers at call
        /// time; sublayers added afterwards are not subscribed.
        /// </summary>
        internal virtual void InitializeSubLayers()
        {
            foreach (SubLayer tSubLayer in _SubLayers)
            {
                tSubLayer.OnVisibilityChanged += new SubLayerEventHandler(SubLayer_OnVisibilityChanged);
                tSubLayer.OnIsFilterChanged += new SubLayerEventHandler(SubLayer_OnIsFilterChanged);
                tSubLayer.OnPreSelect += new SubLayerEventHandler(SubLayer_OnPreSelect);
                tSubLayer.OnQueryPrepare += new SubLayerEventHandler(SubLayer_OnQueryPrepare);
                tSubLayer.OnEditStatusChanged += new SubLayerEventHandler(SubLayer_OnEditStatusChanged);
            }
        }




        private void SubLayer_OnVisibilityChanged(SubLayer sender, EventArgs e)
        {
            // The first change after a flush opens a new refresh unit; later changes join that
            // same unit until it reports OnTimeExpired.
            if (_RefreshUnit == null)
            {
                _RefreshUnit = new LayerProxyRefreshUnit();
                _RefreshUnit.OnTimeExpired += new EventHandler(RefreshUnit_OnTimeExpired);
            }
            _RefreshUnit.AddSubLayer(sender);

            if (OnSubLayerVisibilityChanged != null)
                OnSubLayerVisibilityChanged(this, new SubLayerEventArgs() { TargetSubLayer = sender });
        }

        private void RefreshUnit_OnTimeExpired(object sender, EventArgs e)
        {
            // Pushes the batched sublayers to the layer in one SetLayersVisibility call, then
            // drops the unit so the next change starts a fresh batch.
            SetLayersVisibility((sender as LayerProxyRefreshUnit).SubLayers);
            _RefreshUnit = null;
        }

        private void SubLayer_OnIsFilterChanged(SubLayer sender, EventArgs e)
        {
            // Mirrors the sublayer's IsFiltered into FilteredSubLayers, never adding a sublayer
            // twice.
            if (sender.IsFiltered == true)
            {
                if (!FilteredSubLayers.Contains(sender))
                {
                    FilteredSubLayers.Add(sender);
                }
            }
            else
            {
                if (FilteredSubLayers.Contains(sender))
                {
                    FilteredSubLayers.Remove(sender);
                }
            }
            
        }

        private void SubLayer_OnEditStatusChanged(SubLayer sender, EventArgs e)
        {
            // The proxy's IsEdited follows whichever sublayer reported last, not a combination of
            // all sublayers.
            IsEdited = sender.IsEdited;
        }

        private void SubLayer_OnPreSelect(SubLayer sender, EventArgs e)
        {
            // Forwarded to the shared MapLayerHandlerDef handler, with this proxy as sender and
            // the sublayer as target.
            if (MapLayerHandlerDef.OnSubLayerPreSelect != null)
                MapLayerHandlerDef.OnSubLayerPreSelect(this, new SubLayerEventArgs() { TargetSubLayer = sender });           
        }

        private void SubLayer_OnQueryPrepare(SubLayer sender, EventArgs e)
        {
            if (MapLayerHandlerDef.OnSubLayerQueryPrepare != null)
                MapLayerHandlerDef.OnSubLayerQueryPrepare(this, new SubLayerEventArgs() { TargetSubLayer = sender });
        }
        private void SubLayer_OnSelectionChanged(SubLayer sender, EventArgs e)
        {
            if (OnSubLayerSelectionChanged != null)
                OnSubLayerSelectionChanged(this, new SubLayerEventArgs() { TargetSubLayer = sender });
        }

        #region Searching

        /// <summary>
        /// Returns the first sublayer whose LayerName equals the name exactly, or null when none
        /// does.
        /// </summary>
        public SubLayer FindSubLayer(string SubLayerName)
        {
            SubLayer tSubLayer = null;

            foreach (SubLayer sl in SubLayers)
            {
                if (sl.LayerName == SubLayerName)
                {
                    tSubLayer = sl;
                    break;
                }
            }

            return tSubLayer;
        }

        /// <summary>
        /// Linear scan by ID; returns the first match, or null when no sublayer has that ID.
        /// </summary>
        public SubLayer FindSubLayer(int SubLayerID)
        {
            SubLayer tSubLayer = null;

            foreach (SubLayer sl in SubLayers)
            {
                if (sl.ID == SubLayerID)
                {
                    tSubLayer = sl;
                    break;
                }
            }

            return tSubLayer;
        }
        #endregion

        /// <summary>
        /// Implemented by subclasses to turn sublayer names into IDs according to MappingMode;
        /// PostInitialization feeds it the custom visibility and filter lists.
        /// </summary>
        internal abstract int[] GetLayerIDs(List<string> ServiceSubLayerNames, PostInitializationMappingMode MappingMode);

        /// <summary>
        /// The mapping loops in PostInitialization read its result position by position against the
        /// name list and skip negative values.
        /// </summary>
        internal abstract int[] GetLayerIDs(List<string> ServiceSubLayerNames, PostInitializationMappingMode MappingMode, bool IncludeMissings);

        /// <summary>
        /// IDs the service shows by default; PostInitialization compares them with
        /// CustomVisibleSubLayers.
        /// </summary>
        internal abstract int[] GetDefaultVisibleLayers();

        public int[] GetActualVisibleLayers()
        {
            // IDs of the currently visible sublayers, in SubLayers order.
            return SubLayers.Where(pSubLayer => pSubLayer.IsVisible).Select(pSubLayer => pSubLayer.ID).ToArray();
        }

        internal int[] GetActualFilteredLayers()
        {
            return SubLayers.Where(pSubLayer => pSubLayer.IsFiltered).Select(pSubLayer => pSubLayer.ID).ToArray();
        }

        internal int[] GetActualSelectedLayers(double? cMapScale)
        {
            if (cMapScale.HasValue)
            {
                // Keeps selected sublayers whose MaxScale is at least the map scale: with MaxScale
                // 50000, a scale of 25000 includes the sublayer and a scale of 100000 drops it.
                return SubLayers.Where(x => x.IsSelected && x.MaxScale >= cMapScale).Select(x => x.ID).ToArray();
            }
            else
            {
                return SubLayers.Where(x => x.IsSelected).Select(x => x.ID).ToArray();
            }
        }

        /// <summary>
        /// With the filter on, unfiltered sublayers are hidden from the TOC, turned off and removed
        /// from the selection; with it off, every sublayer shows in the TOC again, but its
        /// visibility and selection are not restored.
        /// </summary>
        protected virtual void FilterApply()
        {
            foreach (SubLayer _SubLayer in SubLayers)
            {
                if (FilterApplied == true)
                {
                    _SubLayer.IsTocVisible = _SubLayer.IsFiltered;
                    if (_SubLayer.IsFiltered == false)
                    {
                        if (_SubLayer.IsVisible)
                            _SubLayer.IsVisible = false;

                        ClearSelectedSubLayer(_SubLayer);
                    }
                }
                else
                    _SubLayer.IsTocVisible = true;
            }
        }

        /// <summary>
        /// Deselects every selected sublayer except ExceptSubLayer, which stays selected if it
        /// already was.
        /// </summary>
        internal void ClearSelectedSubLayersExcept(SubLayer ExceptSubLayer)
        {
            List<SubLayer> LayersToClear = new List<SubLayer>();

            // Candidates are collected first because removing items from _SelectedSubLayers while
            // enumerating it would throw.
            foreach (SubLayer _SubLayer in _SelectedSubLayers)
            {
                if (_SubLayer != ExceptSubLayer)
                    LayersToClear.Add(_SubLayer);
            }

            foreach (SubLayer _SubLayer in LayersToClear)
            {
                _SubLayer.IsSelected = false;
                _SelectedSubLayers.Remove(_SubLayer);
            }            
        }
        internal void ClearSelectedSubLayer(SubLayer XSubLayer)
        {
            // Only a sublayer already in the selection is touched, so its IsSelected flag and its
            // collection membership change together.
            if (_SelectedSubLayers.Contains(XSubLayer))
            {
                XSubLayer.IsSelected = false;
                _SelectedSubLayers.Remove(XSubLayer);
            }
        }

        internal void SetSelectedSublayer(SubLayer NewSubLayer)
        {
            if (!this._SelectedSubLayers.Contains(NewSubLayer))
            {
                // While a filter is active, only filtered sublayers can be selected; any others
                // are ignored without notice.
                if (NewSubLayer.IsFiltered || FilterApplied == false)
                {
                    NewSubLayer.IsSelected = true;
                    this._SelectedSubLayers.Add(NewSubLayer);
                }
            }
        }

        internal void SetVisibleSublayer(SubLayer NewSubLayer, bool Visibility)
        {
            // Same filter rule as selection; the IsVisible setter is skipped when the value
            // already matches.
            if (NewSubLayer.IsFiltered || FilterApplied == false)
            {
                if (NewSubLayer.IsVisible != Visibility)
                    NewSubLayer.IsVisible = Visibility;
            }

        }

        internal void SelectAllSubLayers(bool LayerScope)
        {
            int tCountOfSublayersToWork;

            if (FilteredSubLayers.Count > 0 && FilterApplied)
                tCountOfSublayersToWork = FilteredSubLayers.Count;
            else
                tCountOfSublayersToWork = SubLayers.Count;

            int tCountOfSelectedSubLayers = SelectedSubLayers.Count;

            // Acts as a toggle: with LayerScope true and every working sublayer already selected,
            // everything is cleared, otherwise everything is selected. For example, 5 sublayers
            // with 5 selected are cleared and with 3 selected are all selected; LayerScope false
            // always selects.
            bool tSelect = (tCountOfSublayersToWork != tCountOfSelectedSubLayers || LayerScope == false);

            foreach (SubLayer _Sublayer in SubLayers)
            {
                // SetSelectedSublayer skips unfiltered sublayers while a filter is on, so
                // selecting all under a filter selects only the filtered ones.
                if (tSelect)
                    SetSelectedSublayer(_Sublayer);
                else
                    ClearSelectedSubLayer(_Sublayer);
            }

            // Raised once for the whole operation rather than once per sublayer.
            if (OnSubLayerSelectionChanged != null)
                OnSubLayerSelectionChanged(this, new SubLayerEventArgs());
        } 
        
        internal void SetAllSubLayersVisible(bool LayerScope)
        {
            int tCountOfSublayersToWork;

            if (VisibleSubLayers.Count > 0 && FilterApplied)
                tCountOfSublayersToWork = FilteredSubLayers.Count;
            else
                tCountOfSublayersToWork = SubLayers.Count;

            int tCountOfVisibleSubLayers = VisibleSubLayers.Count;
            // Same toggle rule as SelectAllSubLayers, but compared against the number of visible
            // sublayers.
            bool tSetVisible = (tCountOfSublayersToWork != tCountOfVisibleSubLayers || LayerScope == false);

            foreach (SubLayer _Sublayer in SubLayers)
            {
                // Unfiltered sublayers keep their state while a filter is on, because
                // SetVisibleSublayer ignores them.
                SetVisibleSublayer(_Sublayer, tSetVisible);
            }
        }

        protected override bool SetLayerVisibilityEnabled()
        {
            // With Shift held, the click toggles all sublayers through SetAllSubLayersVisible and
            // the method returns false; without Shift it returns true and leaves the sublayers
            // alone.
            if ((System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Shift) > 0)
            {
                SetAllSubLayersVisible(true);
                return false;
            }

            return true;
        }

        #endregion
    }
}
