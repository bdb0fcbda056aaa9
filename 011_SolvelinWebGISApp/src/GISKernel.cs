/*
 * Acts as the application's composition root: it builds every map-related manager, pairs each with
 * a WPF control whose DataContext is that manager, and wires their events so the managers talk to
 * each other without knowing one another. Initialize must run once before anything else is used;
 * its steps run in a fixed order because later steps read properties filled by earlier ones. After
 * that, the kernel mostly reacts to events. A change of active map retargets the toolbars and the
 * legend, a finished map server start refreshes service layers that have not initialized, and a
 * finished edit resets drawing state. Some state is also shared through static holders
 * (StaticMembers, LayerLifeTimeManager), so one kernel's setup is visible application-wide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solvelin.WPFTools;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Solvelin.WebGIS.Kernel.Interfaces;
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.Map.LayerManager;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.MapDrawManagement;
using Solvelin.WebGIS.MapServer;
using Solvelin.WebGIS.Kernel.MapManagement;
using System.IO;
using System.Windows.Media;
using Solvelin.WebGIS.Kernel.OmniShapeManagement;
using Solvelin.WebGIS.Kernel.Editor;
using Solvelin.WebGIS.Kernel.GBuilder;
using Solvelin.WebGIS.Kernel.GBuilder.UC;
using Solvelin.WebGIS.Kernel.Map.UC;
using Solvelin.WebGIS.Kernel.MapResources;
using Solvelin.WebGIS.Kernel.MapResources.UC;
using Solvelin.WebGIS.Kernel.Measurement;
using Solvelin.WebGIS.SpatialCatalog;
using Solvelin.WebGIS.Kernel.Project;
using Solvelin.WebGIS.Kernel.UserInteraction;
using Solvelin.WebGIS.Kernel.Query;
using Solvelin.WebGIS.Kernel.Query.UC;
using Solvelin.WebGIS.Kernel.MapDrawManagement.UC;
using Solvelin.WebGIS.Kernel.Map.Legend;
using Solvelin.WebGIS.App.Map;
using Solvelin.WebGIS.App.MapResources;
using Solvelin.WebGIS.Kernel.General;
using Solvelin.WebGIS.Kernel.Query.AttributeQuery;
using Solvelin.WebGIS.App.ShpEditor;
using Solvelin.WebGIS.Kernel.GeoRef;

namespace Solvelin.WebGIS.App
{
    /// <summary>
    /// Exported under both the interface and the concrete type, so importers can ask for either
    /// contract; with MEF's default creation policy they receive one shared instance unless they
    /// request otherwise.
    /// </summary>
    [Export(typeof(Kernel.Interfaces.IGISKernel))]
    [Export(typeof(GISKernel))]
    public class GISKernel : ViewModelBase, Kernel.Interfaces.IGISKernel
    {
        /// <summary>
        /// Created with the object, so ToolbarManager is never null, but it stays empty until
        /// ToolbarInitialization fills it at the end of Initialize.
        /// </summary>
        Solvelin.Toolbar.ToolbarManager _ToolbarManager = new Toolbar.ToolbarManager();

        IProjectManager _ProjectManager;
        public IProjectManager ProjectManager
        {
            get { return _ProjectManager; }
            private set
            {
                _ProjectManager = value;
                NotifyPropertyChanged("ProjectManager");
            }
        }

        IMapManager _MapManagerProxy;
        public IMapManager MapManagerProxy
        {
            get { return _MapManagerProxy; }
            set
            {
                _MapManagerProxy = value;
                NotifyPropertyChanged("MapManagerProxy");
            }
        }

        IMapDrawManager _MapDrawManagerProxy;
        public IMapDrawManager MapDrawManagerProxy
        {
            get { return _MapDrawManagerProxy; }
            set
            {
                _MapDrawManagerProxy = value;
                NotifyPropertyChanged("MapDrawManagerProxy");
            }
        }

        /// <summary>
        /// Backed by the static StaticMembers holder, so setting it here changes the activator for
        /// the whole application, not just this kernel.
        /// </summary>
        public IContentActivator ContentActivator
        {
            get { return StaticMembers.ContentActivator; }
            set { StaticMembers.ContentActivator = value; }
        }

        public IMapServerManager MapServerManager
        {
            get;
            set;
        }

        public UserInteractionManager UserInteractionManager
        {
            get;
            set;
        }

        MapManager _MapManager;
        public MapManager MapManager
        {
            get { return _MapManager; }
            private set
            {
                _MapManager = value;
                NotifyPropertyChanged("MapManager");
            }
        }
        public MapManagerControl MapManagerUC
        {
            get;
            private set;
        }

        #region MapResources
        public MapResourceManager MapResourceManager
        {
            get;
            private set;
        }
        public MapResourceManagerControl MapResourceManagerUC
        {
            get;
            private set;
        }
        public MapResourcePicker MapResourcePicker
        {
            get;
            set;
        }
        public MapResourcePickerUC MapResourcePickerUC
        {
            get;
            private set;
        }
        #endregion

        #region MapDrawManager
        MapDrawManager _MapDrawManager;
        public MapDrawManager MapDrawManager
        {
            get { return _MapDrawManager; }
            private set
            {
                _MapDrawManager = value;
                NotifyPropertyChanged("MapDrawManager");
            }
        }
        MapDrawManagerShpHandler MapDrawManagerShpHandler
        {
            get;
            set;
        }
        #endregion


        public MapLayers.MapLayerManager MapLayerManager
        {
            get;
            set;
        }
        public MapLayers.MapLayerManagerUC MapLayerManagerUC
        {
            get;
            set;
        }


        #region Legend
        public MapLegendManager MapLegendManager
        {
            get;
            set;
        }
        public MapLegendControl MapLegendManagerUC
        {
            get;
            set;
        }
        #endregion

        #region OmniShapeEditor
        public OmniShapeEditorM OmniShapeEditor
        {
            get;
            private set;
        }
        OmniShapeEditorUC _OmniShapeEditorUC;
        public OmniShapeEditorUC OmniShapeEditorUC
        {
            get { return _OmniShapeEditorUC; }
            private set
            {
                _OmniShapeEditorUC = value;
                NotifyPropertyChanged("OmniShapeEditorUC");
            }
        }
        #endregion

        public GBuilderM GBuilderManager
        {
            get;
            set;
        }
        GBuilderUC _GBuilderManagerUC;
        public GBuilderUC GBuilderManagerUC
        {
            get { return _GBuilderManagerUC; }
            private set
            {
                _GBuilderManagerUC = value;
                NotifyPropertyChanged("GBuilderManagerUC");
            }
        }


        #region Measurement
        public MeasureManager MeasureManager
        {
            get;
            set;
        }
        public MeasureUC MeasureManagerUC
        {
            get;
            private set;
        }

        public MeasureSettingsManager MeasureSettingsManager
        {
            get;
            set;
        }
        Kernel.Measurement.MeasureSettingsUC _MeasureSettingsUC;
        public Kernel.Measurement.MeasureSettingsUC MeasureSettingsUC
        {
            get { return _MeasureSettingsUC; }
            private set
            {
                _MeasureSettingsUC = value;
                NotifyPropertyChanged("MeasureSettingsUC");
            }
        }
        #endregion


        #region SpatialCatalog

        public SpatialCatalogM SpatialCatalogManager
        {
            get;
            private set;
        }
        public SpatialCatalogUC SpatialCatalogUC
        {
            get;
            private set;
        }
        SpatialCatalogCommandLineUC _SpatialCatalogCommandLineUC;
        public SpatialCatalogCommandLineUC SpatialCatalogCommandLineUC
        {
            get { return _SpatialCatalogCommandLineUC; }
            private set
            {
                _SpatialCatalogCommandLineUC = value;
                NotifyPropertyChanged("SpatialCatalogCommandLineUC");
            }
        }
        #endregion

        #region Query
        public QueryManager QueryManager
        {
            get;
            private set;
        }
        MapQueryToolbar _MapQueryToolbar;
        public MapQueryToolbar MapQueryToolbar
        {
            get { return _MapQueryToolbar; }
            private set
            {
                _MapQueryToolbar = value;
                NotifyPropertyChanged("MapQueryToolbar");
            }
        }
        AttributeQueryBuilder AttributeQueryBuilder
        {
            get;
            set;
        }
        public AttributeQueryBuilderControl AttributeQueryBuilderUC
        {
            get;
            private set;
        }

        AttributeQueryManager AttributeQueryManager
        {
            get;
            set;
        }

        public Kernel.Query.QueryPresenter.QueryPresenterM QueryPresenter
        {
            get;
            set;
        }
        public QueryPresenterUC QueryPresenterUC
        {
            get;
            private set;
        }

        QueryOutputDataAdapter QueryOutputAdapter
        {
            get;
            set;
        }
        #endregion




        private List<EditorBase> Editors = new List<EditorBase>();

        public Kernel.Interfaces.IShpEditor ShpEditorProxy
        {
            get => _ShpEditorProxy;
            set
            {
                _ShpEditorProxy = value;
                NotifyPropertyChanged("ShpEditorProxy");
            }
        }
        IShpEditor _ShpEditorProxy;

        public ShpEditor.ShpEditorHandler ShpEditorHandler
        {
            get;
            private set;
        }

        public ShpEditor.ShpEditorUC ShpEditorUC
        {
            get;
            private set;
        }

        public MapHandler MapHandler
        {
            get;
            set;
        }

        public Solvelin.WebGIS.App.VM.ColorPickerVM ColorPicker
        {
            get;
            private set;
        }

        public Solvelin.WebGIS.App.UC.ColorPickerUC ColorPickerUC
        {
            get;
            private set;
        }

        public GeoRefManager GeoRefManager
        {
            get;
            set;
        }

        public Kernel.GeoRef.UC.GeoRefEditorUC GeoRefEditorUC
        {
            get;
            set;
        }

        #region Map Draw ManagerAdd-on screens
        public Kernel.MapDrawManagement.UC.GeometryWatcherUC GeometryWatcherUC
        {
            get => _GeometryWatcherUC;
            set
            {
                _GeometryWatcherUC = value;
                NotifyPropertyChanged("GeometryWatcherUC");
            }
        }
        GeometryWatcherUC _GeometryWatcherUC;

        public SimpleDrawControl SimpleDrawToolbar
        {
            get { return _SimpleDrawToolbar; }
            private set
            {
                _SimpleDrawToolbar = value;
                NotifyPropertyChanged("SimpleDrawToolbar");
            }
        }
        SimpleDrawControl _SimpleDrawToolbar;

        public GeometryTaskControl GeometryTaskToolbar
        {
            get { return _GeometryTaskToolbar; }
            private set
            {
                _GeometryTaskToolbar = value;
                NotifyPropertyChanged("GeometryTaskToolbar");
            }
        }
        GeometryTaskControl _GeometryTaskToolbar;
        #endregion
        public TocToolbar TocToolbar
        {
            get { return _TocToolbar; }
            private set
            {
                _TocToolbar = value;
                NotifyPropertyChanged("TocToolbar");
            }
        }
        TocToolbar _TocToolbar; 
        
        public MapToolbar MapToolbar
        {
            get { return _MapToolbar; }
            private set
            {
                _MapToolbar = value;
                NotifyPropertyChanged("MapToolbar");
            }
        }
        MapToolbar _MapToolbar;

        public ScalePicker ScalePicker
        {
            get { return _ScalePicker; }
            private set
            {
                _ScalePicker = value;
                NotifyPropertyChanged("ScalePicker");
            }
        }
        ScalePicker _ScalePicker;

        public ToolbarSettingsControl EditToolbarSettingsUC
        {
            get { return _EditToolbarSettingsUC; }
            private set
            {
                _EditToolbarSettingsUC = value;
                NotifyPropertyChanged("EditToolbarSettingsUC");
            }
        }
        ToolbarSettingsControl _EditToolbarSettingsUC;

        public BufferToolbarUC BufferToolbar
        {
            get { return _BufferToolbar; }
            set
            {
                _BufferToolbar = value;
                NotifyPropertyChanged("BufferToolbar");
            }
        }
        BufferToolbarUC _BufferToolbar;

        GISKernelAppHandler _GISKernelAppHandler;
        public Toolbar.ToolbarManager ToolbarManager
        {
            get
            {
                return _ToolbarManager;
            }
            private set
            {
                _ToolbarManager = value;
            }
        }

        /// <summary>
        /// Must be called once after construction; most properties stay null until their step has
        /// run. The call order below encodes dependencies, so moving a step can hand a null
        /// reference to a later constructor or setter.
        /// </summary>
        public void Initialize()
        {

            UserInteractionManager = new UserInteractionManager();

            // Runs before QueryInitialization, which subscribes to this handler's
            // QueryOutputToShapefileCompleted event.
            GISKernelAppHandlerInitialize();

            ColorPickerInitialization();
            // Must precede MapManagerInitialization, which subscribes MapManager to this manager's
            // resource events.
            MapResourceManagerInitialization();
            MapManagerInitialization();
            MapServerManagerInitialization();
            // Placed before MapDrawManagerInitialization because the draw manager's
            // GeometryWatcher is given MeasureSettingsManager; run later, it would receive null.
            MeasurementInitialization();
            MapDrawManagerInitialization();
            // The layer manager receives the whole kernel, so any kernel property it reads while
            // being constructed is only set if its step already ran above.
            MapLayerManagerInitialization();
            MapLegendManagerInitialization();
            OmniShapeEditorInitialization();
            GBuilderInitialization();
            SpatialCatalogInitialization();
            GeoRefInitialization();
            ShpEditorInitialization();
            ProjectManagerInitialization();
            // Needs ProjectManager, ShpEditorProxy and GeoRefManager, all set by the three
            // preceding steps.
            MapHandlerInitialization();
            // Placed after the shape editor and MapHandler steps because the picker's constructor
            // takes ShpEditorHandler and MapHandler.
            MapResourcePickerInitialization();
            QueryInitialization();
            // Both steps attach handlers on QueryManager and QueryPresenter, so they must follow
            // QueryInitialization.
            AttributeQueryBuilderInitialization();
            QueryOutputAdapterInitialization();
            // Last, because it reads toolbar owners created by earlier steps (MeasureManagerUC,
            // ShpEditorUC, GBuilderManagerUC) and binds to QueryManager and MapDrawManager.
            ToolbarInitialization();

        }

        void GISKernelAppHandlerInitialize()
        {
            _GISKernelAppHandler = new GISKernelAppHandler();
            _GISKernelAppHandler.Initialize();
        }
        void MapResourceManagerInitialization()
        {
            MapResourceManager = new MapResourceManager();
            // Each manager is paired with its view through DataContext, so the control binds
            // directly to the manager instance created on the line before.
            MapResourceManagerUC = new MapResourceManagerControl() { DataContext = MapResourceManager };
        }

        void MapResourcePickerInitialization()
        {
            MapResourcePicker = new MapResourcePicker(MapResourceManager, MapManager, ShpEditorHandler, MapHandler);
            MapResourcePickerUC = new MapResourcePickerUC() { DataContext = MapResourcePicker };



        }

        void MapManagerInitialization()
        {
            MapManager = new MapManager();
            MapManagerUC = new MapManagerControl() { DataContext = MapManager };
            MapManager.OnActiveMapChanged += MapManager_OnActiveMapChanged;
            // Resource selection, refresh and rename in the resource manager are forwarded
            // straight to MapManager handlers, keeping open maps in step with the resource list.
            MapResourceManager.OnResourceSelected += MapManager.MapResourceManager_OnResourceSelected;
            MapResourceManager.OnResourceRefresh += MapManager.MapResourceManager_OnResourceRefresh;
            MapResourceManager.OnResourceNameChanged += MapManager.MapResourceManager_OnResourceNameChanged;
            // The same MapManager object is also exposed through the IMapManager interface, and
            // the property raises change notification for bindings.
            MapManagerProxy = MapManager;
            // Registers the map manager with a static holder, so layer lifetime handling anywhere
            // in the application uses this instance.
            LayerLifeTimeManager.SetMapManager(MapManager);
        }
        void MapServerManagerInitialization()

        {
            MapServerManager = new Solvelin.WebGIS.MapServer.MapServerManager();
            // Subscribed before the server manager is started. InitializeMapServerManager must be
            // called after Initialize, since MapServerManager is null until this step has run.
            MapServerManager.InitializationCompleted += MapServerManager_InitializationCompleted;
            LayerLifeTimeManager.SetMapServerManager(MapServerManager);
        }

        /// <summary>
        /// Only the map that is active when server start-up completes is handled. If that map has
        /// not finished its initial layers, the refresh is deferred to that map's completion event;
        /// with no active map, nothing happens.
        /// </summary>
        private void MapServerManager_InitializationCompleted(object sender, EventArgs e)
        {
            if (MapManager.ActiveMap != null)
            {
                if (MapManager.ActiveMap.InitLayersInitialized)
                {
                    RefreshSecuredLayers(MapManager.ActiveMap);
                }
                else
                {
                    // The event sender is passed on as the map, so the refresh targets the map
                    // that raised the event.
                    MapManager.ActiveMap.OnInitLayersInitializationComplete += (s, a) =>
                    {
                        RefreshSecuredLayers(s);
                    };
                }
            }

        }

        /// <summary>
        /// Picks service-backed layers that are not yet in the Initialized state and asks each to
        /// refresh. For example, a map with a graphics layer, an initialized service layer and an
        /// uninitialized service layer refreshes only the third. ToArray takes the list before any
        /// Refresh runs, so the loop never enumerates cMap.Layers while layers refresh.
        /// </summary>
        private void RefreshSecuredLayers(MapProxy cMap)
        {
            var SecuredLayers = cMap.Layers.Where(x => x is ServiceLayerProxy).Where(x => x.InitState != MapLayerProxyInitState.Initialized).ToArray();
            foreach (var item in SecuredLayers)
            {
                (item as ServiceLayerProxy).Refresh();
            }

        }

        /// <summary>
        /// Forwards the token to the server manager; completion is reported through
        /// InitializationCompleted, which triggers the secured-layer refresh above.
        /// </summary>
        public void InitializeMapServerManager(string cToken)
        {
            MapServerManager.Initialize(cToken);
        }

        void MapDrawManagerInitialization()
        {
            MapDrawManager = new MapDrawManager();
            // The draw manager needs the map manager to draw on. The geometry watcher gets the
            // measure settings created earlier, so displayed values follow the user's measurement
            // settings.
            MapDrawManager.SetMapManager(MapManager);
            MapDrawManager.GeometryWatcher.SetMeasureSettingsManager(MeasureSettingsManager);
            GeometryWatcherUC = new Kernel.MapDrawManagement.UC.GeometryWatcherUC() { DataContext = MapDrawManager.GeometryWatcher };
            // Wraps the draw manager for shapefile-related drawing work; the kernel keeps it only
            // as a private property.
            MapDrawManagerShpHandler = new MapDrawManagerShpHandler(MapDrawManager);
            MapDrawManagerProxy = MapDrawManager;


        }

        void MapLayerManagerInitialization()
        {
            // Passing the kernel itself gives the layer manager access to all other managers
            // through the kernel's public properties.
            MapLayerManager = new MapLayers.MapLayerManager(this);
            MapLayerManagerUC = new MapLayers.MapLayerManagerUC() { DataContext = MapLayerManager };
        }

        void MapLegendManagerInitialization()
        {
            MapLegendManager = new Kernel.Map.Legend.MapLegendManager();
            MapLegendManagerUC = new Kernel.Map.UC.MapLegendControl() { DataContext = MapLegendManager };
        }

        void OmniShapeEditorInitialization()
        {
            OmniShapeEditor = new OmniShapeEditorM();
            OmniShapeEditorUC = new OmniShapeEditorUC() { DataContext = OmniShapeEditor };
            // Map and draw managers are injected after construction through setters; both were
            // created by earlier Initialize steps.
            OmniShapeEditor.SetMapManager(MapManager);
            OmniShapeEditor.SetMapDrawManager(MapDrawManager);
            // Hooks the editor's stop-editing event so that, when editing ends, the draw manager
            // and map draw mode are reset.
            RegisterEditor(OmniShapeEditor);
        }

        void GBuilderInitialization()
        {
            GBuilderManager = new GBuilderM();
            GBuilderManager.SetMapManager(MapManager);
            GBuilderManager.SetMapDrawManager(MapDrawManager);
            GBuilderManagerUC = new GBuilderUC() { DataContext = GBuilderManager };
        }

        void MeasurementInitialization()
        {
            MeasureSettingsManager = new MeasureSettingsManager();
            // The settings manager is created before MeasureManager because the measure manager is
            // given it on the following lines.
            MeasureSettingsUC = new Kernel.Measurement.MeasureSettingsUC() { DataContext = MeasureSettingsManager };


            MeasureManager = new MeasureManager();
            MeasureManager.SetMapManager(MapManager);
            MeasureManager.SetMeasureSettingsManager(MeasureSettingsManager);
            MeasureManagerUC = new MeasureUC() { DataContext = MeasureManager };
            // Lets a finished measurement be turned into a drawn feature when Ctrl is held.
            MeasureManager.OnMeasureCompleted += MeasureManager_OnMeasureCompleted;
        }

        void SpatialCatalogInitialization()
        {
            SpatialCatalogManager = new SpatialCatalogM();
            SpatialCatalogManager.SetMapManager(MapManager);
            SpatialCatalogUC = new SpatialCatalogUC() { DataContext = SpatialCatalogManager };
            // The catalog view and its command-line view share one SpatialCatalogM instance, so
            // both show and change the same catalog state.
            SpatialCatalogCommandLineUC = new SpatialCatalogCommandLineUC() { DataContext = SpatialCatalogManager };
        }
        void QueryInitialization()
        {
            QueryManager = new QueryManager();
            QueryManager.SetMapManager(MapManager);
            QueryPresenter = new Kernel.Query.QueryPresenter.QueryPresenterM();
            QueryPresenterUC = new Kernel.Query.UC.QueryPresenterUC() { DataContext = QueryPresenter };
            
            // Start events put the presenter into a waiting state, and completion events hand it
            // the output, for both spatial and attribute queries.
            QueryManager.OnSpatialQueryStart += QueryPresenter.WaitForQueryOutput;
            QueryManager.OnSpatialQueryCompleted += QueryPresenter.ShowQueryOutput;
            QueryManager.OnAttributeQueryStart += QueryPresenter.WaitForQueryOutput;
            QueryManager.OnAttributeQueryCompleted += QueryPresenter.ShowQueryOutput;
            QueryManager.OnOIDQueryStart += QueryPresenter.OIDQueryStart;
            QueryManager.OnOIDQueryCompleted += QueryPresenter.OIDQueryCompleted;
            // OID completion has two presenter handlers; a multicast event invokes them in
            // subscription order, so OIDQueryCompleted runs before
            // QueryManager_OnOIDQueryCompleted.
            QueryManager.OnOIDQueryCompleted += QueryPresenter.QueryManager_OnOIDQueryCompleted;




            // Each reported path becomes a FileInfo and is loaded into the shape editor, so query
            // results exported to shapefiles open for editing. ShpEditorHandler is read when the
            // event fires and was already set by an earlier step.
            _GISKernelAppHandler.QueryOutputToShapefileCompleted += (s,e) => 
            { 
                ShpEditorHandler.ShpEditor.LoadShapeFile(e.Select(x => new FileInfo(x))); 
            };
        }

        void QueryOutputAdapterInitialization()
        {
            QueryOutputAdapter = new QueryOutputDataAdapter();
            QueryOutputAdapter.SetMapManager(MapManager);
            QueryOutputAdapter.SetMapDrawManager(MapDrawManager);
            QueryOutputAdapter.SetQueryPresenter(QueryPresenter);

            // Completes two chains. OID results flow from QueryManager to the presenter and then
            // to this adapter. Feedback flows from the presenter to the adapter and then back to
            // QueryManager.
            QueryOutputAdapter.OnFeedback += QueryManager.QueryOutputAdapter_OnFeedback;
            QueryPresenter.OnOIDQueryCompleted += QueryOutputAdapter.QueryPresenter_OnOIDQueryCompleted;

            QueryPresenter.OnFeedback += QueryOutputAdapter.QueryPresenter_OnFeedback;
        }

        void AttributeQueryBuilderInitialization()
        {
            AttributeQueryBuilder = new AttributeQueryBuilder();
            AttributeQueryManager = new AttributeQueryManager();
            AttributeQueryBuilderUC = new Kernel.Query.UC.AttributeQueryBuilderControl() { DataContext = AttributeQueryBuilder };
            AttributeQueryBuilder.SetMapManager(MapManager);
            // A finished attribute query is handed to QueryManager, whose attribute-query events
            // were already routed to the presenter in QueryInitialization.
            AttributeQueryBuilder.OnQueryCompleted += QueryManager.AttributeQueryBuilder_OnQueryCreated;
        }

        void ShpEditorInitialization()
        {
            // The handler owns the shapefile editor. It is registered for stop-editing resets and
            // is exposed both as the interface proxy and through the static StaticMembers holder
            // for code that has no kernel reference.
            ShpEditorHandler = new ShpEditor.ShpEditorHandler(MapManager, MapDrawManager);
            ShpEditorUC = new ShpEditor.ShpEditorUC() { DataContext = ShpEditorHandler };
            RegisterEditor(ShpEditorHandler.ShpEditor);
            ShpEditorProxy = ShpEditorHandler.ShpEditor;
            StaticMembers.ShpEditor = ShpEditorHandler.ShpEditor;

            // The points of the errors a topology check finds appear as a shapefile layer.
            MapDrawManager.GeometryTaskManager.NotifyTopologyErrorsFound += (s, e) =>
            {
                if (e.Geometries.Count > 0)
                    ShpEditorHandler.ShpEditor.CreateSHP(e.Map, e.Geometries, e.CopyItems, "Chyby topologie");
            };
        }

        /// <summary>
        /// Collects every toolbar into ToolbarManager. Single toolbars are added with AddToolbar,
        /// and controls that already group their own toolbars are merged with AddToolbarManager.
        /// </summary>
        void ToolbarInitialization()
        {
            TocToolbar = new Kernel.Map.UC.TocToolbar();
            _ToolbarManager.AddToolbar(TocToolbar.Toolbar);

            MapToolbar = new Kernel.Map.UC.MapToolbar();
            _ToolbarManager.AddToolbar(MapToolbar.Toolbar);

            // The simple draw control exposes three separate toolbars, all bound to the draw
            // manager, and each is registered on its own.
            SimpleDrawToolbar = new SimpleDrawControl() { DataContext = MapDrawManager };
            _ToolbarManager.AddToolbar(SimpleDrawToolbar.Toolbar1);
            _ToolbarManager.AddToolbar(SimpleDrawToolbar.Toolbar2);
            _ToolbarManager.AddToolbar(SimpleDrawToolbar.Toolbar3);

            // Geometry tasks and the buffer toolbar bind to the draw manager's GeometryTaskManager
            // rather than to the draw manager itself.
            GeometryTaskToolbar = new GeometryTaskControl() { DataContext = MapDrawManager.GeometryTaskManager };
            _ToolbarManager.AddToolbar(GeometryTaskToolbar.Toolbar);

            // Created without a DataContext and not added to ToolbarManager. Its DataContext is
            // set only when the active map changes, together with MapToolbar and TocToolbar.
            ScalePicker = new Kernel.Map.UC.ScalePicker();

           

            MapQueryToolbar = new MapQueryToolbar() { DataContext = QueryManager };
            _ToolbarManager.AddToolbar(MapQueryToolbar.Toolbar);

            // A settings panel bound to the draw manager; it is exposed as a property but not
            // registered as a toolbar.
            EditToolbarSettingsUC = new ToolbarSettingsControl() { DataContext = MapDrawManager };

            BufferToolbar = new BufferToolbarUC() { DataContext = MapDrawManager.GeometryTaskManager };
            _ToolbarManager.AddToolbarManager(BufferToolbar.ToolbarManager); 

            _ToolbarManager.AddToolbarManager(MeasureManagerUC.ToolbarManager);
            _ToolbarManager.AddToolbar(ShpEditorUC.Toolbar);
            _ToolbarManager.AddToolbarManager(GBuilderManagerUC.ToolbarManager);
        }

        void ProjectManagerInitialization()
        {
            // Bundles the map manager and resource manager as the sources the project manager
            // works with.
            ProjectSources ProjectSources = new ProjectSources();
            ProjectSources.MapManager = MapManager;
            ProjectSources.MapResourceManager = MapResourceManager;


            ProjectManager = new ProjectManager(ProjectSources);

        }

        private void ColorPickerInitialization()
        {
            ColorPicker = new VM.ColorPickerVM();
            ColorPickerUC = new UC.ColorPickerUC() { DataContext = ColorPicker };
        }

        private void GeoRefInitialization()
        {
            GeoRefManager = new GeoRefManager(MapManager);
            GeoRefEditorUC = new Kernel.GeoRef.UC.GeoRefEditorUC() { DataContext = GeoRefManager.GeoRefEditor };
        }

        private void MapHandlerInitialization()
        {
            // Receives the project, map, shape editor and georeferencing managers, all set by
            // earlier steps, so it must be created after them.
            MapHandler = new MapHandler(ProjectManager, MapManager, ShpEditorProxy, GeoRefManager);
        }

        #region Functions
        public void SetActiveMap(MapProxy Map)
        {
            MapManager.SetActiveMap(Map);
        }
        /// <summary>
        /// Each call adds one more subscription, so registering the same editor twice makes the
        /// reset run twice when that editor stops.
        /// </summary>
        public void RegisterEditor(EditorBase Editor)
        {
            Editor.OnStopEditing += EditorBase_OnStopEditingX;
        }

        /// <summary>
        /// Delegates to the picker's ArcGIS Server part, so it can only be used after Initialize
        /// has created MapResourcePicker.
        /// </summary>
        public void AddGISServer(string cName, string cUrl, string cDescription)
        {
            MapResourcePicker.MapResourcePickerAGS.AddServer(cName, cUrl, cDescription);
        }



        #endregion

        #region EventHandler

        /// <summary>
        /// Puts the draw manager's editor and the map draw mode back to their defaults when any
        /// registered editor stops, so a finished edit does not leave a drawing tool active.
        /// </summary>
        private void EditorBase_OnStopEditingX(object sender, EditorBaseUnitEventArgs e)
        {
            MapDrawManager.ResetEditor();
            MapManager.ResetMapDrawMode();
        }
        /// <summary>
        /// The previous map's mode is reset so it does not keep an active tool. The new active map
        /// then becomes the DataContext of the map toolbar, table-of-contents toolbar and scale
        /// picker, and the legend's current map, so all of them follow the active map.
        /// </summary>
        private void MapManager_OnActiveMapChanged(object sender, MapManagerMapChangedEventArgs e)
        {
            if (e.PreviousMap != null)
            {
                var OldMode = e.PreviousMap.Mode;
                MapManager.ResetMode(e.PreviousMap);
            }
            var NewActiveMap = e.ActiveMap;

            MapToolbar.DataContext = NewActiveMap;
            TocToolbar.DataContext = NewActiveMap;
            ScalePicker.DataContext = NewActiveMap;

            MapLegendManager.CurrentMap = NewActiveMap;
        }

        private void MeasureManager_OnMeasureCompleted(MeasureManager sender, MeasureManagerEventArgs e)
        {
            // Tested with a bit mask, so any modifier combination that includes Ctrl counts. For
            // example, Ctrl+Shift gives Control|Shift, which ANDed with Control equals Control.
            // The measured geometry is then drawn as a feature and the measurement result is
            // cleared; without Ctrl the result is kept.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                MapDrawManager.DrawFeature(e.Geometry);
                sender.ClearResult();
            }
        }

        #endregion
    }



}
