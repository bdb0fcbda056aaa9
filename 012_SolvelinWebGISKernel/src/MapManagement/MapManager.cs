using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using System.Collections.Specialized;
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;
using Solvelin.WebGIS.Kernel.General;
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.Interfaces;
using Solvelin.WebGIS.Kernel.Map.UC;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;
using Solvelin.WebGIS.Kernel.Map.Graphics;
using Solvelin.WebGIS.Kernel.Project;
using Solvelin.WebGIS.ServiceLayer.IMS;
using Solvelin.WebGIS.Kernel.MapResources;
using Solvelin.WebGIS.Kernel.MapResources.MapResource;
using Solvelin.WebGIS.Kernel.Project.Definitions;

namespace Solvelin.WebGIS.Kernel.MapManagement
{
    public class MapManager : ViewModelBase, IMapManager
    {
        /// <summary>
        /// Counter behind generated map IDs. It only grows, and it is post-incremented on every
        /// attempt in CreateMapID, so numbers already taken by existing maps are skipped.
        /// </summary>
        private int _MapUniqueID;
        private MapDefinition _CurrentMapDef;
        /// <summary>
        /// The map whose component is shown. It becomes null when SetActiveMap is given an ID or
        /// proxy that finds no map, as RemoveAllMaps and RemoveMap do with string.Empty.
        /// </summary>
        private MapProxy _ActiveMap;
        private FrameworkElement _ActiveMapComponent;

        private bool _ExtentSynchronization;
        private ObservableCollection<IMapDescription> _MapDescriptions;
        private bool _MapEditorVisibility;
        /// <summary>
        /// Assigning a different collection through Maps does not move the CollectionChanged
        /// subscription made in the constructor, and raises no property change.
        /// </summary>
        private ObservableCollection<MapDefinition> _Maps;
        private bool _ShowMapIDs;

        /// <summary>
        /// The one selected map definition, maintained by CheckMapSelection, or null when none or
        /// several are selected. It is independent of the active map.
        /// </summary>
        public MapDefinition CurrentMapDef
        {
            get { return _CurrentMapDef; }
            set 
            { 
                _CurrentMapDef = value;
                this.NotifyPropertyChanged("CurrentMapDef");
            }
        }

        public MapProxy ActiveMap
        {
            get { return _ActiveMap; }
            private set 
            { 
                _ActiveMap = value;
                this.NotifyPropertyChanged("ActiveMap");
            }
        }

        public FrameworkElement ActiveMapComponent
        {
            get { return _ActiveMapComponent; }
            private set
            {
                _ActiveMapComponent = value;
                this.NotifyPropertyChanged("ActiveMapComponent");
            }
        }

        /// <summary>
        /// The map that was active before the last switch away from a non-null map. RemoveMap
        /// clears it when that map is removed.
        /// </summary>
        private MapProxy PreviousMap { get; set; }

        /// <summary>
        /// Extent of the last deactivated map. SynchronizeMapExtent applies it only while
        /// ExtentSynchronization is on. RemoveAllMaps nulls it so a later map does not adopt the
        /// extent of a removed one.
        /// </summary>
        public Envelope PreviousMapExtent { get; set; }

        public double PreviousMapScale { get; set; }

        /// <summary>
        /// Mode of the previously active map. SetActiveMapComponent applies it to each newly
        /// activated map, and it holds the enum's default value until the first switch away from a
        /// non-null map.
        /// </summary>
        private MapProxyModeEnum PreviousMapMode { get; set; }

        #region DefaultCommands

        public ICommand DefaultCommand { get; set; }

        /// <summary>
        /// Dispatches on the parameter's string form with exact, case-sensitive matches. Unknown
        /// strings do nothing, and a null parameter throws at ToString.
        /// </summary>
        private void Default(object Param)
        {
            switch (Param.ToString())
            {
                case "MN":
                    this.CreateMapDef();
                    break;
                case "MX":
                    this.RemoveSelectedMaps();
                    break;
                case "MEdit":
                    this.EditMapDef();
                    break;
                case "MSsw":
                    this.SwitchMapSelection();
                    break;
                case "ShowIDs":
                    this.ShowIDs();
                    break;
            }
        }

        /// <summary>
        /// The command is always enabled; guards such as the single-selection check live in the
        /// target methods.
        /// </summary>
        private bool DefaultCanExecute(object Param)
        {
            return true;
        }

        #endregion

        /// <summary>
        /// When true, a newly activated map takes the previous map's scale and extent instead of
        /// its own saved view.
        /// </summary>
        public bool ExtentSynchronization
        {
            get { return _ExtentSynchronization; }
            set
            {
                _ExtentSynchronization = value; 
                this.NotifyPropertyChanged("ExtentSynchronization");
            }
        }

        // Slouzi pro vytvareni comboboxu pro editovani vlastnosti map
        public ObservableCollection<IMapDescription> MapDescriptions
        {
            get { return _MapDescriptions; }
            set 
            { 
                _MapDescriptions = value;
                this.NotifyPropertyChanged("MapDescriptions");
            }
        }
        /// <summary>
        /// Order here is display order. ChangeMapOffset moves entries, and every change rebuilds
        /// MapDescriptions.
        /// </summary>
        public ObservableCollection<MapDefinition> Maps
        {
            get { return _Maps; }
            set { _Maps = value; }
        }
        public bool MapEditorVisibility
        {
            get { return _MapEditorVisibility; }
            set
            {
                _MapEditorVisibility = value; 
                this.NotifyPropertyChanged("MapEditorVisibility");
            }
        }
        public bool ShowMapIDs
        {
            get { return _ShowMapIDs; }
            set
            {
                _ShowMapIDs = value;
                this.NotifyPropertyChanged("ShowMapIDs");
            }
        }

        public event EventHandler<GISKernelMapEventArgs> ActiveMapComponentChanged;
        public event EventHandler<GISKernelMapEventArgs> MapRemoved;
        public event EventHandler<MapManagerCreateMapEventArgs> OnCreateMap;
        public event EventHandler<MapManagerRemoveMapEventArgs> OnRemoveMap;
        public event EventHandler<MapManagerMapDeactivateEventArgs> OnMapDeactivate;
        public event EventHandler<MapManagerMapChangedEventArgs> OnActiveMapChanged;
        public event EventHandler<MapManagerMapLayerEventArgs> OnSelectedLayerChanged;
        public event EventHandler<MapManagerSubLayerEventArgs> OnSelectedSubLayerChanged;
        public event EventHandler<MapManagerSubLayerEventArgs> OnSubLayerQueryPrepare;
        public event EventHandler<MapManagerSubLayerEventArgs> OnSubLayerEditPrepare;
        public event EventHandler<MapManagerMapLayerEventArgs> OnLayerAdded;
        public event EventHandler<MapManagerMapLayerEventArgs> OnLayerRemoved;
        public event EventHandler<MapManagerMapDefaultLayerEventArgs> OnGLEditChanged;
        public event EventHandler<MapManagerGraphicEventArgs> OnRemoveGraphic;
        public event EventHandler<MapManagerGraphicEventArgs> OnGraphicSelected;
        public event EventHandler<MapManagerGraphicEventArgs> OnGraphicUnSelected;
        public event EventHandler<MapManagerGraphicsSelectionChangedEventArgs> OnGraphicsSelectionChanged;
        public event EventHandler OnGraphicUnSelectedAll;
        public event EventHandler<DragEventArgs> MapDrop;

        /// <summary>
        /// Exposes the active map, not CurrentMapDef, to consumers of IMapManager.
        /// </summary>
        public IMap CurrentMap
        {
            get
            {
                return this.ActiveMap;
            }
        }

        /// <summary>
        /// Shared editor model. Its commit creates a new map only when it holds no existing
        /// definition, and stopping editing hides it.
        /// </summary>
        public MapEditM MapEditor { get; private set; }

        /// <summary>
        /// Maps is subscribed before anything is added, so every addition rebuilds MapDescriptions;
        /// MapDescriptions stays null until the first change.
        /// </summary>
        public MapManager()
        {
            this.DefaultCommand = new GeneralCommand(Default, DefaultCanExecute);
            this.Maps = new ObservableCollection<MapDefinition>();
            this.Maps.CollectionChanged += Maps_CollectionChanged;

            this.MapEditor = new MapEditM();
            this.MapEditor.OnCommit += MapEditor_OnCommit;
            this.MapEditor.OnStopEditing += MapEditor_OnStopEditing;
        }

        /// <summary>
        /// Rebuilds the whole description list from Maps on every change, including each half of a
        /// move, and assigns a new collection so the MapDescriptions property change reaches
        /// bindings.
        /// </summary>
        void Maps_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.Maps != null)
            {
                List<IMapDescription> LMapDesc = this.Maps.Select(x => (IMapDescription)new MapDescription(x.MapID, x.MapName)).ToList();
                this.MapDescriptions = new ObservableCollection<IMapDescription>(LMapDesc);
            }
        }
        /// <summary>
        /// Opens the editor only when exactly one map is selected. It passes the IDs of all other
        /// maps, leaving out the edited map's own ID.
        /// </summary>
        internal void EditMapDef()
        {
            if (this.CurrentMapDef != null && this.GetSelectedMapDefs().Length == 1)
            {
                this.MapEditorVisibility = true;
                this.MapEditor.EditMapDef(this.CurrentMapDef,
                    this.Maps.Where(x => x != this.CurrentMapDef).Select(x => x.MapID).ToList());
            }
        }

        /// <summary>
        /// Only opens the editor with all existing IDs; the map itself is created later in
        /// MapEditor_OnCommit.
        /// </summary>
        internal void CreateMapDef()
        {
            this.MapEditorVisibility = true;
            this.MapEditor.CreateMapDef(this.Maps.Select(x => x.MapID).ToList());
        }
        /// <summary>
        /// An ID that matches no map resolves to null, which deactivates the current map and leaves
        /// nothing active.
        /// </summary>
        public void SetActiveMap(string ID)
        {
            SetActiveMap(this.FindMap(ID));
        }
        /// <summary>
        /// MapDescription must not be null; only its ID is used.
        /// </summary>
        public void SetActiveMap(IMapDescription MapDescription)
        {
            SetActiveMap(MapDescription.ID);
        }
        /// <summary>
        /// Example, switching from A to B: A becomes PreviousMap, and its scale and extent are
        /// saved. A's definition is marked inactive, B becomes ActiveMap, B's draw mode is copied
        /// from A, and SetActiveMapComponent then applies A's mode to B. When ActiveMap is null,
        /// PreviousMap keeps whatever older map it held.
        /// </summary>
        public void SetActiveMap(MapProxy Map)
        {
            // Nastavi predchozi mapu jako neaktivni a ulozi ji spolu s vlatnostmi
            if (this.ActiveMap != null)
            {
                this.PreviousMap = this.ActiveMap;
                this.PreviousMapScale = this.ActiveMap.CurrentScale;
                this.PreviousMapExtent = this.ActiveMap.Map.Extent;

                // CustomExtent gets a clone, while PreviousMapExtent and LastActiveExtent hold the
                // Extent object itself.
                this.PreviousMap.CustomExtent = this.PreviousMap.Map.Extent.Clone();
                this.ActiveMap.MapExtentManager.LastActiveExtent = this.ActiveMap.Map.Extent;
                this.ActiveMap.MapExtentManager.LastActiveScale = this.ActiveMap.CurrentScale;
                if (this.OnMapDeactivate != null)
                {
                    // Raised before IsActive flags and ActiveMap change, so handlers still see the
                    // outgoing map as ActiveMap.
                    this.OnMapDeactivate(this, new MapManagerMapDeactivateEventArgs(null, this.PreviousMap, null));
                }
            }

            // Runs even when no map was active. In that case it looks up the older PreviousMap, or
            // null, which normally finds no definition.
            MapDefinition LPrevMapDef = this.FindMapDefinition(this.PreviousMap);
            if (LPrevMapDef != null)
            {
                LPrevMapDef.IsActive = false;
            }

            this.ActiveMap = Map;

            // When the removed map was active, RemoveMap's final SetActiveMap call makes it
            // PreviousMap here, so its mode and extent still feed the next activation.
            if (this.PreviousMap != null)
            {
                this.PreviousMapMode = this.PreviousMap.Mode;

                if (this.ActiveMap != null)
                {
                    // Copies the draw state of the previous map's draw proxy onto the new active
                    // map.
                    this.ActiveMap.MapDrawProxy.SetMode(this.PreviousMap.MapDrawProxy);
                }
            }

            // Nastavi aktualni mapu a nativni komponentu aplikace
            this.SetActiveMapComponent(this.ActiveMap);
        }

        /// <summary>
        /// For a non-null map, the definition must exist in Maps, because LMapDef is dereferenced
        /// without a check. The component swap and ActiveMapComponentChanged happen after Run
        /// returns. OnActiveMapChanged is raised from the callback, so its order relative to them
        /// depends on when Run invokes it.
        /// </summary>
        private void SetActiveMapComponent(MapProxy cMap)
        {
            MapManagerMapChangedEventArgs LArgs;
            if (cMap == null)
            {
                LArgs = new MapManagerMapChangedEventArgs(null, cMap, this.PreviousMap, null);
            }
            else
            {
                // On the very first activation, PreviousMapMode still holds the enum's default
                // value.
                cMap.SetMode(this.PreviousMapMode);
                MapDefinition LMapDef = this.FindMapDefinition(cMap);
                LMapDef.IsActive = true;
                LArgs = new MapManagerMapChangedEventArgs(LMapDef.MapID, cMap, this.PreviousMap, LMapDef.MapComponent);
            }

            MapLayoutHandler LLayoutHandler = new MapLayoutHandler(LArgs, this.MapLayoutHandlerCallback);
            LLayoutHandler.Run();

            // Nastavi aktualni mapu a nativni komponentu aplikace 
            FrameworkElement LPrevComponent = this.ActiveMapComponent;
            // For a null map the args carry no component, so ActiveMapComponent becomes null.
            this.ActiveMapComponent = LArgs.ActiveMapComponent;
            if (this.ActiveMapComponentChanged != null)
            {
                this.ActiveMapComponentChanged(this, new GISKernelMapEventArgs(LArgs.ActiveMapID, this.ActiveMapComponent, LPrevComponent));
            }
        }
        /// <summary>
        /// Adjusts the extent first, so OnActiveMapChanged handlers see the synchronized or initial
        /// view whenever the scale is already initialized.
        /// </summary>
        private void MapLayoutHandlerCallback(MapManagerMapChangedEventArgs cArgs)
        {
            TrySynchronizeExtent(this.ActiveMap);
            if (OnActiveMapChanged != null)
                OnActiveMapChanged(this, cArgs);
        }
        /// <summary>
        /// One-shot handler: it unsubscribes itself before syncing, so later scale initializations
        /// of this map do not re-sync it. The sender must be a MapProxy.
        /// </summary>
        private void Map_OnMapScaleInitialized(object sender, EventArgs e)
        {
            MapProxy LMap = sender as MapProxy;
            LMap.OnMapScaleInitialized -= Map_OnMapScaleInitialized;
            TrySynchronizeExtent(LMap);
        }
        /// <summary>
        /// Defers synchronization until the map's scale is known. The deferred call reads
        /// PreviousMapExtent and the flag at that later time, not at activation.
        /// </summary>
        private void TrySynchronizeExtent(MapProxy Map)
        {
            if (Map == null) return;
            if (!Map.ScaleInitialized)
            {
                Map.OnMapScaleInitialized += Map_OnMapScaleInitialized;
                return;
            }
            SynchronizeMapExtent(Map);
        }
        /// <summary>
        /// Adopts the previous map's scale and extent only when both sync is on and an extent was
        /// saved. Otherwise the map zooms to its custom extent once, and ExtentInitialized stops
        /// later activations from resetting the view again.
        /// </summary>
        private void SynchronizeMapExtent(MapProxy Map)
        {
            if (PreviousMapExtent != null && this.ExtentSynchronization)
            {
                Map.SynchronizeExtent(this.PreviousMapScale, this.PreviousMapExtent);
            }
            else
            {
                if (!Map.ExtentInitialized)
                {
                    Map.ZoomToCustomExtent();
                    Map.ExtentInitialized = true;
                }
            }
        }
        
        /// <summary>
        /// Example: with the counter at 1 and a map already named DefMapIDx1, the loop tries 1,
        /// then 2, returns DefMapIDx2 and leaves the counter at 3.
        /// </summary>
        private string CreateMapID()
        {
            String LBaseStr = "DefMapIDx{0}";
            String LStr = LBaseStr;

            string LIDStr = string.Format(LStr, this._MapUniqueID++);
            while (FindMap(LIDStr) != null)
            {
                LStr = LBaseStr;
                LIDStr = string.Format(LStr, this._MapUniqueID++);
            }
            return LIDStr;
        }
        /// <summary>
        /// Replaces a null or whitespace ID with a generated one and creates the map with no
        /// layers, custom extent or graphics.
        /// </summary>
        internal MapDefinition AddMap(string MapID, string MapName)
        {
            string LMapID = String.IsNullOrWhiteSpace(MapID) ? CreateMapID() : MapID;
            return AddMap(LMapID, MapName, new List<MapLayerProxy>(), null, null);
        }
        /// <summary>
        /// Both validation failures show a message box and return null. The name must contain a
        /// non-whitespace character, and the ID must not equal, by exact string comparison, the ID
        /// of an existing map.
        /// </summary>
        public MapDefinition AddMap(string cMapID, string cMapName, List<MapLayerProxy> cMapLayerList, Envelope cCustomExtent, List<Graphic> cCustomGraphics)
        {
            if (cMapName == null || cMapName.Trim().Length == 0)
            {
                MessageBox.Show("Nelze založit mapu bez názvu.", "Vytvoření mapy...", MessageBoxButton.OK);
                return null;
            }
            if (this.FindMap(cMapID) != null)
            {
                MessageBox.Show(string.Format("Nelze založit mapu se shodným ID: {0}", cMapID), "Vytvoření mapy...", MessageBoxButton.OK);
                return null;
            }

            // This handler list must stay identical to the unsubscribe list in RemoveMap, or
            // removed proxies keep forwarding events.
            MapProxy LMap = new MapProxy(cMapName, cMapLayerList);
            LMap.OnLayerSelectionChanged += Map_OnLayerSelectionChanged;
            LMap.OnSubLayerSelectionChanged += Map_OnSubLayerSelectionChanged;
            LMap.OnSubLayerEditPrepare += Map_OnSubLayerEditPrepare;
            LMap.OnSubLayerQueryPrepare += Map_OnSubLayerQueryPrepare;
            LMap.OnLayerAdded += Map_OnLayerAdded;
            LMap.OnLayerRemoved += Map_OnLayerRemoved;
            LMap.OnGLEditChanged += Map_OnGLEditChanged;
            LMap.GraphicsManager.OnGraphicRemoved += Map_OnGraphicRemoved;
            LMap.GraphicsManager.OnGraphicSelected += Map_OnGraphicSelected;
            LMap.GraphicsManager.OnGraphicUnSelected += Map_OnGraphicUnSelected;
            LMap.GraphicsManager.OnGraphicUnSelectedAll += Map_OnGraphicUnSelectedAll;
            LMap.GraphicsManager.OnGraphicsSelectionChanged += Map_OnGraphicsSelectionChanged;
            LMap.Drop += Map_Drop;

            // The component binds to the proxy through DataContext, and its load event is routed
            // to the proxy.
            MapComponent LComponent = new MapComponent();
            LComponent.DataContext = LMap;
            LComponent.OnLoad += LMap.MapComponent_OnLoad;

            // InitialExtent is taken from the fresh component's extent before any custom extent or
            // layers are applied.
            LMap.InitialExtent = LComponent.Map.Extent.Clone();
            if (cCustomExtent != null)
            {
                // Overwrites the spatial reference on the caller's envelope object with the
                // component's; the coordinates themselves are not changed.
                cCustomExtent.SpatialReference = LComponent.Map.Extent.SpatialReference;
            }

            LMap.ProjectDefinedGraphics = cCustomGraphics;

            // Falls back to InitialExtent, so ZoomToCustomExtent on first activation always has an
            // extent.
            LMap.CustomExtent = cCustomExtent == null ? LMap.InitialExtent : cCustomExtent;

            LMap.Map = LComponent.Map;
            MapDefinition LMapDef = new MapDefinition(cMapID, cMapName, LMap, LComponent);
            // Adding here rebuilds MapDescriptions before OnCreateMap fires. The new map is not
            // activated; MapEditor_OnCommit does that separately.
            this.Maps.Add(LMapDef);
            if (OnCreateMap != null)
            {
                OnCreateMap(this, new MapManagerCreateMapEventArgs(LMap, LComponent, cMapName, cMapID));
            }
            return LMapDef;
        }

        /// <summary>
        /// Iterates the array snapshot from GetSelectedMapDefs, so removals from Maps do not
        /// disturb the loop.
        /// </summary>
        public void RemoveSelectedMaps()
        {
            foreach (MapDefinition LMapDef in this.GetSelectedMapDefs())
            {
                if (LMapDef.IsSelected)
                {
                    this.RemoveMap(LMapDef);
                }
            }
        }
        /// <summary>
        /// Deactivates first, which saves the active map's state and leaves ActiveMap null, then
        /// drops the saved extent. The list is copied because RemoveMap removes entries from _Maps.
        /// </summary>
        public void RemoveAllMaps()
        {
            this.SetActiveMap(string.Empty);
            this.PreviousMapExtent = null;
            var LListOfMaps = this._Maps.Select(pMapDef => pMapDef).ToList<MapDefinition>();
            foreach (MapDefinition LMapDef in LListOfMaps)
            {
                this.RemoveMap(LMapDef);
            }
        }
        /// <summary>
        /// Order matters. The definition leaves Maps, handlers are detached and draw mode is reset.
        /// Then both removal events fire while ActiveMap and ActiveMapComponent may still point at
        /// the removed map, the editor is reset, and only then is the map deactivated if it was
        /// active. A definition that is not in Maps is still detached and announced, and a null
        /// argument throws.
        /// </summary>
        internal void RemoveMap(MapDefinition MapDefinition)
        {
            if (this._Maps.Contains(MapDefinition))
            {
                this._Maps.Remove(MapDefinition);
            }
            MapProxy LMap = MapDefinition.Map;
            LMap.OnLayerSelectionChanged -= Map_OnLayerSelectionChanged;
            LMap.OnSubLayerSelectionChanged -= Map_OnSubLayerSelectionChanged;
            LMap.OnSubLayerEditPrepare -= Map_OnSubLayerEditPrepare;
            LMap.OnSubLayerQueryPrepare -= Map_OnSubLayerQueryPrepare;
            LMap.OnLayerAdded -= Map_OnLayerAdded;
            LMap.OnLayerRemoved -= Map_OnLayerRemoved;
            LMap.OnGLEditChanged -= Map_OnGLEditChanged;
            LMap.GraphicsManager.OnGraphicRemoved -= Map_OnGraphicRemoved;
            LMap.GraphicsManager.OnGraphicSelected -= Map_OnGraphicSelected;
            LMap.GraphicsManager.OnGraphicUnSelected -= Map_OnGraphicUnSelected;
            LMap.GraphicsManager.OnGraphicUnSelectedAll -= Map_OnGraphicUnSelectedAll;
            LMap.GraphicsManager.OnGraphicsSelectionChanged -= Map_OnGraphicsSelectionChanged;
            LMap.Drop -= Map_Drop;
            LMap.MapDrawProxy.ResetMode();

            // Pokud je odebirana mapa nastavena jako posledni
            if (this.PreviousMap == LMap) this.PreviousMap = null;

            if (OnRemoveMap != null)
            {
                OnRemoveMap(this, new MapManagerRemoveMapEventArgs() { TargetMap = LMap, MapID = MapDefinition.MapID });
            }

            if (this.MapRemoved != null)
            {
                this.MapRemoved(this, new GISKernelMapEventArgs(MapDefinition.MapID, this.ActiveMapComponent, null));
            }
            this.MapEditor.ResetMapDef(MapDefinition);

            MapDefinition = null;
            // Checked after the events, so their handlers still see the removed map as active.
            if (this.ActiveMap == LMap)
            {
                this.SetActiveMap(string.Empty);
            }
        }

        /// <summary>
        /// Returns selected definitions in display order as a new array.
        /// </summary>
        public MapDefinition[] GetSelectedMapDefs()
        {
            return this.Maps.Where(pG => pG.IsSelected).ToArray();
        }

        /// <summary>
        /// Makes MapDef the only selection. It does nothing when MapDef is already current;
        /// otherwise MapDef must not be null, because SelectMapDef dereferences it.
        /// </summary>
        public void SetCurrentMapDef(MapDefinition MapDef)
        {
            if (this.CurrentMapDef != MapDef)
            {
                // Odznaci vsechny mapy
                this.ClearMapSelection(MapDef);

                if (this.CurrentMapDef != null)
                {
                    this.CurrentMapDef.IsSelected = false;
                }

                // Vybere novou mapu
                this.SelectMapDef(MapDef, true, true);

                this.CurrentMapDef = MapDef;
            }
        }
        /// <summary>
        /// Without Force, the map's flag toggles when nothing was selected before, when it is
        /// unselected, or when clearing changed nothing. Example: with A and B selected and
        /// ClearSelection true, clicking B gives counts 2 then 1, so B stays as the sole selection.
        /// With only B selected, the counts are 1 and 1, so B is toggled off.
        /// </summary>
        public void SelectMapDef(MapDefinition MapDef, bool Force, bool ClearSelection)
        {
            int LSelectedMapDefsCount = this.GetSelectedMapDefs().Length;

            if (ClearSelection)
            {
                this.ClearMapSelection(MapDef);
            }

            int LNewSelectedMapDefsCount = this.GetSelectedMapDefs().Length;

            if (Force)
            {
                // Nastavi mapu
                MapDef.IsSelected = true;

            }
            else
            {
                if (LSelectedMapDefsCount <= 0 || !MapDef.IsSelected || LNewSelectedMapDefsCount - LSelectedMapDefsCount == 0)
                {
                    MapDef.IsSelected = MapDef.IsSelected ? false : true;
                }

            }

            this.CheckMapSelection();
        }
        /// <summary>
        /// Passing null deselects every map. CurrentMapDef is not updated here; callers rely on
        /// CheckMapSelection.
        /// </summary>
        public void ClearMapSelection(MapDefinition ExMapDef)
        {
            foreach (MapDefinition LMapDef in this.Maps)
            {
                if (LMapDef != ExMapDef)
                {
                    LMapDef.IsSelected = false;
                }
            }
        }
        /// <summary>
        /// Inverts each map's flag individually, so two selected out of five becomes the other
        /// three.
        /// </summary>
        public void SwitchMapSelection()
        {
            // Switchuje vsechny mapy
            foreach (MapDefinition LMapDef in this.Maps)
            {
                LMapDef.IsSelected = LMapDef.IsSelected ? false : true;
            }
            this.CheckMapSelection();
        }

        /// <summary>
        /// Runs after every selection change, keeping CurrentMapDef and the single-selection guard
        /// of EditMapDef consistent with the IsSelected flags.
        /// </summary>
        private void CheckMapSelection()
        {
            MapDefinition[] LSelectedMaps = GetSelectedMapDefs();
            // Vice nez jedna nebo zadna.
            if (LSelectedMaps.Length > 1 || LSelectedMaps.Length == 0)
            {
                this.CurrentMapDef = null;
            }
            else if (LSelectedMaps.Length == 1)
            {
                // Pouze jedna.
                this.CurrentMapDef = LSelectedMaps[0];
            }
        }

        /// <summary>
        /// Hleda mapu podle jejiho jedinecneho identifikatoru
        /// </summary>
        /// <param name="MapID">Identifikator mapy</param>
        /// <returns>Nalezena mapa</returns>
        private MapProxy FindMap(string MapID)
        {
            // Linear scan that returns the first definition with an exactly equal ID, or null when
            // none matches.
            MapProxy LFindedMap = null;
            foreach (MapDefinition LMapDef in this.Maps)
            {
                if (LMapDef.MapID == MapID)
                {
                    LFindedMap = LMapDef.Map;
                    break;
                }
            }

            return LFindedMap;
        }
        /// <summary>
        /// Same exact, first-match lookup as FindMap, but returns the definition instead of its
        /// proxy.
        /// </summary>
        public MapDefinition FindMapDefinition(string MapID)
        {
            MapDefinition LFindedMapDef = null;
            foreach (MapDefinition LMapDef in this.Maps)
            {
                if (LMapDef.MapID == MapID)
                {
                    LFindedMapDef = LMapDef;
                    break;
                }
            }

            return LFindedMapDef;
        }
        /// <summary>
        /// Matches by proxy reference. A null proxy finds nothing unless some definition holds a
        /// null Map.
        /// </summary>
        public MapDefinition FindMapDefinition(MapProxy Map)
        {
            MapDefinition LFindedMapDef = null;
            foreach (MapDefinition LMapDef in this.Maps)
            {
                if (LMapDef.Map == Map)
                {
                    LFindedMapDef = LMapDef;
                    break;
                }
            }

            return LFindedMapDef;
        }
        /// <summary>
        /// Returns null when no map is active.
        /// </summary>
        public MapDefinition GetActiveMapDefinition()
        {
            return this.FindMapDefinition(this.ActiveMap);
        }
        /// <summary>
        /// Re-raises the drag event with the manager as sender and the original arguments.
        /// </summary>
        private void Map_Drop(object sender, DragEventArgs e)
        {
            if (this.MapDrop != null)
            {
                this.MapDrop(this, e);
            }
        }
        void MapEditor_OnStopEditing(object sender, EventArgs e)
        {
            this.MapEditorVisibility = false;
        }
        /// <summary>
        /// When the editor holds an existing definition, nothing happens here. For a new map, a
        /// blank editor ID gets a generated one, and a rejected name or ID leaves nothing to
        /// activate.
        /// </summary>
        void MapEditor_OnCommit(object sender, EventArgs e)
        {
            // Pokud je vracen last ze stavu neexistence (v instanci neni vracen MapDef, protoze neexistuje).
            if (this.MapEditor.CurrentMapDef == null)
            {
                MapDefinition LMapDef = this.AddMap(this.MapEditor.ID, this.MapEditor.Name);
                // Nastavi novou mapu jako aktivni mapu.
                if (LMapDef != null)
                {
                    this.SetActiveMap(LMapDef.Map);
                }
            }
        }
        /// <summary>
        /// The forwarders below cast the base args to the subtype each proxy event is expected to
        /// carry; any other subtype throws InvalidCastException. Each one re-raises with the
        /// originating map attached.
        /// </summary>
        void Map_OnLayerSelectionChanged(MapProxy sender, MapEventArgs e)
        {
            MapLayerEventArgs LArg = (MapLayerEventArgs)e;

            if (this.OnSelectedLayerChanged != null)
            {
                this.OnSelectedLayerChanged(this, new MapManagerMapLayerEventArgs()
                {
                    TargetMap = sender,
                    TargetMapLayerProxy = LArg.TargetServiceLayer
                });
            }
        }
        /// <summary>
        /// Passes on both the service layer and the sublayer whose selection changed.
        /// </summary>
        void Map_OnSubLayerSelectionChanged(MapProxy sender, MapEventArgs e)
        {
            MapSubLayerEventArgs LArg = (MapSubLayerEventArgs)e;

            if (this.OnSelectedSubLayerChanged != null)
            {
                this.OnSelectedSubLayerChanged(this, new MapManagerSubLayerEventArgs(sender, LArg.TargetServiceLayer, LArg.TargetSubLayer));
            }
        }
        /// <summary>
        /// Forwarded unchanged, so listeners can prepare a query for the given sublayer of the
        /// originating map.
        /// </summary>
        void Map_OnSubLayerQueryPrepare(MapProxy sender, MapEventArgs e)
        {
            MapSubLayerEventArgs LArg = (MapSubLayerEventArgs)e;

            if (this.OnSubLayerQueryPrepare != null)
            {
                this.OnSubLayerQueryPrepare(this, new MapManagerSubLayerEventArgs(sender, LArg.TargetServiceLayer, LArg.TargetSubLayer));
            }
        }
        /// <summary>
        /// Same forwarding for edit preparation on a sublayer.
        /// </summary>
        void Map_OnSubLayerEditPrepare(MapProxy sender, MapEventArgs e)
        {
            MapSubLayerEventArgs LArg = (MapSubLayerEventArgs)e;

            if (this.OnSubLayerEditPrepare != null)
            {
                this.OnSubLayerEditPrepare(this, new MapManagerSubLayerEventArgs(sender, LArg.TargetServiceLayer, LArg.TargetSubLayer));
            }
        }
        /// <summary>
        /// Layer additions from any map are reported, not only from the active one.
        /// </summary>
        void Map_OnLayerAdded(MapProxy sender, MapEventArgs e)
        {
            MapLayerEventArgs LArg = (MapLayerEventArgs)e;

            if (this.OnLayerAdded != null)
            {
                this.OnLayerAdded(this, new MapManagerMapLayerEventArgs()
                {
                    TargetMapLayerProxy = LArg.TargetServiceLayer,
                    TargetMap = sender
                });
            }
        }
        /// <summary>
        /// Same as Map_OnLayerAdded, for layers leaving a map.
        /// </summary>
        void Map_OnLayerRemoved(MapProxy sender, MapEventArgs e)
        {
            MapLayerEventArgs LArg = (MapLayerEventArgs)e;

            if (this.OnLayerRemoved != null)
            {
                this.OnLayerRemoved(this, new MapManagerMapLayerEventArgs()
                {
                    TargetMapLayerProxy = LArg.TargetServiceLayer,
                    TargetMap = sender
                });
            }
        }
        /// <summary>
        /// Passes on the default layer whose edit state changed, together with its map.
        /// </summary>
        void Map_OnGLEditChanged(MapProxy sender, MapEventArgs e)
        {
            MapDefaultLayerEventArgs LArg = (MapDefaultLayerEventArgs)e;

            if (this.OnGLEditChanged != null)
            {
                this.OnGLEditChanged(this, new MapManagerMapDefaultLayerEventArgs() { TargetLayer = LArg.TargetLayer, TargetMap = sender });
            }
        }

        /// <summary>
        /// Does nothing when no map is active. Resources for which the factory returns null are
        /// skipped, and the rest go to the active map in one AddLayers call, which is skipped when
        /// the list is empty. A null list throws.
        /// </summary>
        public void AddResources(IList<BasicMapResource> MapResources)
        {
            if (this.ActiveMap != null)
            {
                List<MapLayerProxy> LLayers = new List<MapLayerProxy>();
                MapLayerProxy LLayerProxy;

                foreach (BasicMapResource MapResource in MapResources)
                {
                    LLayerProxy = MapLayerProxyFactory.CreateLayerProxy(MapResource);
                    if (LLayerProxy != null)
                    {
                        LLayers.Add(LLayerProxy);
                    }
                }

                if (LLayers.Count > 0)
                {
                    this.ActiveMap.AddLayers(LLayers);
                }
            }
        }
        /// <summary>
        /// Wraps a single selected resource and adds it to the active map.
        /// </summary>
        public void MapResourceManager_OnResourceSelected(object sender, MapResourceManagerResourceEventArgs e)
        {
            AddResources(new List<BasicMapResource>() { e.MapResource });
        }

        /// <summary>
        /// A layer is renamed when its URL matches and, for IMS proxies, its service name also
        /// matches, and its current name equals the old name ignoring case. Example: a layer named
        /// ROADS at the resource's URL becomes Streets when Roads is renamed to Streets.
        /// </summary>
        public void MapResourceManager_OnResourceNameChanged(Object sender, MapResourceManagerResourceRefreshEventArgs e)
        {
            string LNewLayerName = e.MapResource.Name;
            string LOldLayerName = e.OldLayerName;
            string LMapResourceUrl = e.MapResource.Url;
            // Non-IMS resources yield a null service name, so an IMS proxy matches them only if
            // its own service name is null.
            string LMapResourceServiceName = e.MapResource is IMSMapServiceLayerResource ? ((IMSMapServiceLayerResource)e.MapResource).ServiceName : null;
 
            IList<MapLayerProxy> LMapLayers;
            foreach (MapDefinition MapDef in this.Maps)
            {
                // Maps that are not yet initialized are searched through their initial layer list,
                // so renames reach them too.
                LMapLayers = !MapDef.Map.Initialized ? MapDef.Map.InitialMapLayers : MapDef.Map.Layers;
                 foreach (MapLayerProxy LayerProxy in LMapLayers)
                {
                    if (LayerProxy is ServiceLayerProxy)
                    {
                        ServiceLayerProxy SLayerProxy = (ServiceLayerProxy)LayerProxy;
                        bool LMatch = false;
                        if(SLayerProxy.Url == LMapResourceUrl)
                        {
                            if (SLayerProxy is IMSMapServiceLayerProxy)
                            {
                                if (((IMSMapServiceLayer)((IMSMapServiceLayerProxy) SLayerProxy).Layer).ServiceName == LMapResourceServiceName)
                                {
                                    LMatch = true;
                                }
                            }
                            else
                            {
                                LMatch = true;
                            }
                        }

                        if (LMatch && String.Equals(SLayerProxy.LayerName, LOldLayerName, StringComparison.OrdinalIgnoreCase))
                        {
                            SLayerProxy.LayerName = LNewLayerName;
                        }
                    }
                }
            }
        }

        public void MapResourceManager_OnResourceRefresh(object sender, MapResourceManagerResourceRefreshEventArgs e)
        {
            BasicMapResource MapResource = e.MapResource;
            bool UpdateSubLayerNames = e.UpdateSubLayerNames;

            string LMapResouceIdentifier = MapResource.SourceIdentifier;

            IList<MapLayerProxy> LMapLayers;
            foreach (MapDefinition MapDef in this.Maps)
            {
                LMapLayers = !MapDef.Map.Initialized ? MapDef.Map.InitialMapLayers : MapDef.Map.Layers;
                foreach (MapLayerProxy LayerProxy in LMapLayers)
                {
                    if (LayerProxy is ServiceLayerProxy)
                    {
                        ServiceLayerProxy SLayerProxy = (ServiceLayerProxy)LayerProxy;
                        bool LMatch = false;

                        // Porovnani 
                        if (SLayerProxy.SourceUrl == MapResource.SourceIdentifier)
                        {
                            LMatch = true;
                        }

                        if (LMatch)
                        {
                            // Nastaveni kopyrigtu na urovni servyse layeru
                            if (MapResource.Copyright == null)
                            {
                                SLayerProxy.Copyright = null;
                            }
                            else
                            {
                                if (SLayerProxy.Copyright == null)
                                {
                                    SLayerProxy.Copyright = new CopyrightUnit(MapResource.Copyright.ValuesAsString);
                                }
                                else
                                {
                                    SLayerProxy.Copyright.Update(MapResource.Copyright.ValuesAsString);
                                }
                            }
  
                            // Nastaveni metadat na urovni servyse layeru
                            if (MapResource.Metadata == null)
                            {
                                SLayerProxy.Metadata = null;
                            }
                            else
                            {
                                if (SLayerProxy.Metadata == null)
                                {
                                    SLayerProxy.Metadata = new MetadataUnit(MapResource.Metadata.Uri);
                                }
                                else
                                {
                                    SLayerProxy.Metadata.Uri = MapResource.Metadata.Uri;
                                }
                            }

                            // Rozliseni trivialnich servisovych layeru od vyssich struktur
                            if (SLayerProxy is StructuredLayerProxy && MapResource is IStructuredMapResource)
                            {
                                StructuredLayerProxy LStructuredLayerProxy = (StructuredLayerProxy)SLayerProxy;
                                IStructuredMapResource LStructuredMapResource = (IStructuredMapResource)MapResource;

                                // Null mappings become empty dictionaries, so the lookups below
                                // need no null checks and a missing mapping leaves sublayers
                                // untouched.
                                Dictionary<string, string> LSubLayerNamesMapping = LStructuredMapResource.SubLayerNamesMapping == null ?
                                    new Dictionary<string, string>() : LStructuredMapResource.SubLayerNamesMapping;
                                Dictionary<string, XCopyright> LCopyrightMapping = LStructuredMapResource.CopyrightMapping == null ?
                                    new Dictionary<string, XCopyright>() : LStructuredMapResource.CopyrightMapping;
                                Dictionary<string, XMetadata> LMetadataMapping = LStructuredMapResource.MetadataMapping == null ?
                                    new Dictionary<string, XMetadata>() : LStructuredMapResource.MetadataMapping;

                                // Nastaveni kopyrigtu na urovni jednotlivych vnitrnich sub vrstev
                                if (LStructuredLayerProxy.Initialized)
                                {
                                    foreach (SubLayer LSubLayer in LStructuredLayerProxy.SubLayers)
                                    {
                                        string LId = LSubLayer.InternalID;

                                        if (UpdateSubLayerNames && LSubLayerNamesMapping.ContainsKey(LId))
                                        {
                                            LSubLayer.LayerName = LSubLayerNamesMapping[LId];
                                        }

                                        if (LCopyrightMapping.ContainsKey(LId))
                                        {
                                            if (LSubLayer.Copyright == null)
                                            {
                                                LSubLayer.Copyright = new CopyrightUnit(LCopyrightMapping[LId].CopyrightValues);
                                            }
                                            else
                                            {
                                                LSubLayer.Copyright.Update(LCopyrightMapping[LId].CopyrightValues);
                                            }
                                        }

                                        if (LMetadataMapping.ContainsKey(LId))
                                        {
                                            if (LSubLayer.Metadata == null)
                                            {
                                                LSubLayer.Metadata = new MetadataUnit(LMetadataMapping[LId].Uri);
                                            }
                                            else
                                            {
                                                LSubLayer.Metadata.Uri = LMetadataMapping[LId].Uri;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Uninitialized layers have no SubLayers, so their own mapping
                                    // dictionaries are updated instead. Only keys the proxy
                                    // already has are overwritten. Example: proxy {a:A} and
                                    // resource {a:X, b:Y} give {a:X}, while a proxy with no
                                    // mapping receives a copy of both entries.
                                    if (UpdateSubLayerNames)
                                    {
                                        if (LStructuredLayerProxy.SubLayerNamesMapping != null)
                                        {
                                            // Iterates a snapshot because assigning through the
                                            // indexer while enumerating the same dictionary throws
                                            // in .NET Framework.
                                            foreach (var LItem in LStructuredLayerProxy.SubLayerNamesMapping.ToArray())
                                            {
                                                if (LSubLayerNamesMapping.ContainsKey(LItem.Key))
                                                {
                                                    LStructuredLayerProxy.SubLayerNamesMapping[LItem.Key] = LSubLayerNamesMapping[LItem.Key];
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // ToDictionary makes a separate copy, so later changes
                                            // to the resource's dictionary do not reach the proxy.
                                            LStructuredLayerProxy.SubLayerNamesMapping = LSubLayerNamesMapping.ToDictionary(v => v.Key, v => v.Value);
                                        }
                                    }

                                    if (LStructuredLayerProxy.CopyrightMapping != null)
                                    {
                                        foreach (KeyValuePair<string, XCopyright> Item in LStructuredLayerProxy.CopyrightMapping.ToArray())
                                        {
                                            if (LCopyrightMapping.ContainsKey(Item.Key))
                                            {
                                                // Builds a new XCopyright from the values instead of
                                                // storing the resource's object.
                                                LStructuredLayerProxy.CopyrightMapping[Item.Key] = new XCopyright(LCopyrightMapping[Item.Key].CopyrightValues);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        LStructuredLayerProxy.CopyrightMapping = new Dictionary<string , XCopyright>();
                                        foreach (KeyValuePair<string, XCopyright> Item in LCopyrightMapping)
                                        {
                                            LStructuredLayerProxy.CopyrightMapping.Add(Item.Key, new XCopyright(Item.Value.CopyrightValues));
                                        }
                                    }
                                    if (LStructuredLayerProxy.MetadataMapping != null)
                                    {
                                        foreach (KeyValuePair<string, XMetadata> Item in LStructuredLayerProxy.MetadataMapping.ToArray())
                                        {
                                            if (LMetadataMapping.ContainsKey(Item.Key))
                                            {
                                                // Builds a new XMetadata from the Uri instead of
                                                // storing the resource's object.
                                                LStructuredLayerProxy.MetadataMapping[Item.Key] = new XMetadata(LMetadataMapping[Item.Key].Uri);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        LStructuredLayerProxy.MetadataMapping = new Dictionary<string, XMetadata>();
                                        foreach (KeyValuePair<string, XMetadata> Item in LMetadataMapping)
                                        {
                                            LStructuredLayerProxy.MetadataMapping.Add(Item.Key, new XMetadata(Item.Value.Uri));
                                        }
                                    }
                                        
                                }
                            }
                        }
                    }
                }
            }
        }
        #region Map Operations
        /// <summary>
        /// Flips the flag behind the ShowMapIDs binding on each invocation.
        /// </summary>
        private void ShowIDs()
        {
            this.ShowMapIDs = !this.ShowMapIDs;
        }

        // Nastavi mod mapy
        public void SetMode(MapProxy Map, MapProxyModeEnum Mode)
        {
            // A null map is ignored.
            if (Map != null)
                Map.SetMode(Mode);
        }

        // Vrati mapu do vychoziho modu
        public void ResetMode(MapProxy Map)
        {
            // A null map is ignored; otherwise the map returns to MapProxyModeEnum.Default.
            if (Map != null)
                Map.SetMode(MapProxyModeEnum.Default);
        }

        /// <summary>
        /// Affects only the active map and does nothing when none is active.
        /// </summary>
        public void ResetMapDrawMode()
        {
            if (this.ActiveMap != null)
            {
                this.ActiveMap.ResetMapDrawMode();
            }
        }
        /// <summary>
        /// The shorter overloads pass null as the begin callback. The DrawMode family reports
        /// DrawEventArgs, and the MapDrawMode family reports a list of strings.
        /// </summary>
        public void SetDrawMode(DrawMode cMode, Action<DrawEventArgs> cDrawComplete)
        {
            SetDrawMode(cMode, null, cDrawComplete);
        }
        public void SetDrawMode(MapDrawMode cMode, Action<IList<string>> cDrawComplete)
        {
            SetDrawMode(cMode, null, cDrawComplete);
        }
        /// <summary>
        /// Without an active map the mode is not set and the callbacks are never invoked.
        /// </summary>
        public void SetDrawMode(DrawMode cMode, Action cDrawBegin, Action<DrawEventArgs> cDrawComplete)
        {
            if (this.ActiveMap != null)
            {
                this.ActiveMap.MapDrawProxy.SetMode(cMode, cDrawBegin, cDrawComplete);
            }
        }
        public void SetDrawMode(MapDrawMode cMode, Action cDrawBegin, Action<IList<string>> cDrawComplete)
        {
            if (this.ActiveMap != null)
            {
                this.ActiveMap.MapDrawProxy.SetMode(cMode, cDrawBegin, cDrawComplete);
            }
        }

        /// <summary>
        /// The graphic forwarders pass on only the graphic; the originating map is not included in
        /// the arguments.
        /// </summary>
        void Map_OnGraphicRemoved(object sender, MapGraphicEventArgs e)
        {
            if (this.OnRemoveGraphic != null)
            {
                this.OnRemoveGraphic(this, new MapManagerGraphicEventArgs() { Graphic = e.Graphic });
            }
        }

        void Map_OnGraphicSelected(object sender, MapGraphicEventArgs e)
        {
            if (this.OnGraphicSelected != null)
            {
                this.OnGraphicSelected(this, new MapManagerGraphicEventArgs() { Graphic = e.Graphic });
            }
        }

        void Map_OnGraphicUnSelected(object sender, MapGraphicEventArgs e)
        {
            if (this.OnGraphicUnSelected != null)
            {
                this.OnGraphicUnSelected(this, new MapManagerGraphicEventArgs() { Graphic = e.Graphic });
            }
        }

        /// <summary>
        /// Raised with a MapManagerEventArgs instance as its event arguments.
        /// </summary>
        void Map_OnGraphicUnSelectedAll(object sender, EventArgs e)
        {
            if (this.OnGraphicUnSelectedAll != null)
            {
                this.OnGraphicUnSelectedAll(this, new MapManagerEventArgs());
            }
        }

        /// <summary>
        /// Passes on the selected graphics from the originating map's graphics manager.
        /// </summary>
        void Map_OnGraphicsSelectionChanged(object sender, MapGraphicsSelectionChangedEventArgs e)
        {
            if (this.OnGraphicsSelectionChanged != null)
            {
                this.OnGraphicsSelectionChanged(this, new MapManagerGraphicsSelectionChangedEventArgs(e.SelectedGraphics));
            }
        }

        /// <summary>
        /// MapIndex + Delta must stay between 0 and Count - 1 after removal, or Insert throws.
        /// Example: with three maps, index 0 and delta 2 move the first map to the end. Remove and
        /// Insert each raise CollectionChanged, so MapDescriptions is rebuilt twice.
        /// </summary>
        internal void ChangeMapOffset(int MapIndex, int Delta)
        {
            MapDefinition LMapDef = this.Maps[MapIndex];
            this.Maps.Remove(LMapDef);
            this.Maps.Insert(MapIndex + Delta, LMapDef);
        }
        #endregion

    }
}
