using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Solvelin.ArcGISRestExplorer;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;
using Solvelin.WebGIS.Kernel.Map.Graphics;
using Solvelin.WebGIS.Kernel.Map.LayerManager;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.Map.Query;
using Solvelin.WebGIS.Kernel.Map.Toc;
using Solvelin.WebGIS.Kernel.Map.UC;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using Geometry = ESRI.ArcGIS.Client.Geometry.Geometry;
using ESRI.ArcGIS.Client.Symbols;
using Solvelin.WebGIS.Kernel.Interfaces;
using IGeometry = NetTopologySuite.Geometries.Geometry;
using IGeometryCollection = NetTopologySuite.Geometries.GeometryCollection;
using NetTopologySuite.IO;
using esriMap = ESRI.ArcGIS.Client.Map;

namespace Solvelin.WebGIS.Kernel.Map
{
    /// <summary>
    /// The constructor must run before Map is assigned, because the Map setter relies on the
    /// MapExtentManager that the constructor creates.
    /// </summary>
    public class MapProxy : ViewModelBase, IMap
    {
        /// <summary>
        /// spravcovsky modul pro zmeny rozsahu mapoveho okna
        /// </summary>
        public MapProxyExtentManager MapExtentManager { get; set; }
        /// <summary>
        /// Raised once per subscription, from Map_Progress, the first time the map reports a
        /// numeric scale.
        /// </summary>
        public event EventHandler OnMapScaleInitialized;
        public bool ScaleInitialized { get; private set; }
        public bool ExtentInitialized { get; internal set; }
        /// <summary>
        /// InitialExtent and CustomExtent are copied into MapExtentManager's DefaultExtent and
        /// CustomExtent at the moment Map is assigned.
        /// </summary>
        public Envelope InitialExtent { get; internal set; }
        public Envelope CustomExtent { get; internal set; }
        private bool _TocIsBusy;
        public bool TocIsBusy
        {
            get
            {
                return _TocIsBusy;
            }
            set
            {
                _TocIsBusy = value;
                NotifyPropertyChanged("TocIsBusy");
            }
        }
        private string _Copyright;
        public string Copyright
        {
            get
            {
                return _Copyright;
            }
            set
            {
                _Copyright = value;
                NotifyPropertyChanged("Copyright");
            }
        }
        private double _CurrentScale;
        /// <summary>
        /// Map_ExtentChanged updates this from MapExtentManager.GetMapScale, and layer
        /// scale-visibility checks read it; unless a caller sets it, it keeps its default of 0
        /// until the first extent change.
        /// </summary>
        public double CurrentScale
        {
            get
            {
                return _CurrentScale;
            }
            set
            {
                _CurrentScale = value;
                NotifyPropertyChanged("CurrentScale");
            }
        }
        /// <summary>
        /// Reads straight through to the map control, so Map must be assigned before anything uses
        /// this.
        /// </summary>
        public SpatialReference MapSpatialReference
        {
            get
            {
                return Map.SpatialReference;
            }
        }
        private esriMap _Map;
        public esriMap Map
        {
            get
            {
                return _Map;
            }
            set
            {
                _Map = value;
                NotifyPropertyChanged("Map");
                // Assign Map once: each assignment runs InitializeMapWindow, which subscribes
                // handlers on the new map and builds a new MapDrawProxy and a new set of built-in
                // graphics layers.
                InitializeMapWindow();
            }
        }
        public MapDrawProxy MapDrawProxy { get; set; }
        private string _MapName;
        public string MapName
        {
            get
            {
                return _MapName;
            }
            set
            {
                _MapName = value;
                NotifyPropertyChanged("MapName");
            }
        }
        /// <summary>
        /// MapComponent_OnLoad sets this; until then LayerGroupInitialize queues new groups in
        /// GroupsForInit instead of initializing them.
        /// </summary>
        public bool Initialized { get; private set; }
        /// <summary>
        /// InitLayersAdded is set on the UI thread once the group built from InitialMapLayers has
        /// been added to the map; InitLayersInitialized also requires that no queued group is left.
        /// </summary>
        public bool InitLayersAdded { get; private set; }
        public bool InitLayersInitialized { get; private set; }
        /// <summary>
        /// InitLayersInitialization waits until both of these flags are true, so whichever file
        /// callback arrives second starts the initial layer group.
        /// </summary>
        public bool InitShapeFilesInitialized { get; private set; }
        public bool InitImageFilesInitialized { get; private set; }
        public bool InitImageFilesInitializationStarted { get; internal set; }
        private List<string> _InitializedMapLayers = new List<string>();
        /// <summary>
        /// Holds groups queued before the map component loaded; MapComponent_OnLoad initializes
        /// them all, and LayerGroup_OnInitializationComplete removes each one once its layers are
        /// on the map.
        /// </summary>
        public List<LayerManager.LayerInitGroup> GroupsForInit = new List<LayerManager.LayerInitGroup>();
        /// <summary>
        /// A single set of callbacks that SetLayerHandlers hands to every layer proxy, through
        /// which a layer asks this map to delete, select, zoom or refresh it, and to select or
        /// query one of its sublayers.
        /// </summary>
        private MapProxyLayerHandlerDef _MapLayerHandlerDef;

        /// <summary>
        /// The constructor only stores MapLayerProxies as InitialMapLayers; they reach the map
        /// after both the shape-file and the image-file callbacks have run.
        /// </summary>
        public MapProxy(string MapName, List<MapLayerProxy> MapLayerProxies)
        {
            this.ToolBoxCMDCommand = new GeneralCommand(ToolBoxCMD, ToolBoxCMDCanExecute);
            this.ToolBoxEventCommand = new RelayCommand(ToolBoxEvent);
            this.MapProxyDropCommand = new RelayCommand<DragEventArgs>(MapProxyDrop, MapProxyDropCanExecute);

            this.InitialMapLayers = MapLayerProxies;
            this.MapName = MapName;
            this.MapExtentManager = new MapProxyExtentManager();
            // TocManager and GraphicsManager receive this instance while it is still being
            // constructed, before Map has been assigned.
            this.TocManager = new MapProxyTocManager(this);
            this.GraphicsManager = new Solvelin.WebGIS.Kernel.Map.Graphics.GraphicsManager(this);

            this._MapLayerHandlerDef = new MapProxyLayerHandlerDef()
            {
                OnPreDelete = LayerProxy_OnPreDelete,
                OnPreSelect = LayerProxy_OnPreSelect,
                OnPreZoom = LayerProxy_OnPreZoom,
                OnPreRefresh = LayerProxy_OnPreRefresh,
                OnSubLayerPreSelect = StructuredLayer_OnSubLayerPreSelect,
                OnSubLayerQueryPrepare = StructuredLayer_OnSubLayerQueryPrepare
            };
        }

        /// <summary>
        /// The extent manager receives the map and both extents before ExtentChanged is hooked, so
        /// the first extent event finds the manager already set up; the built-in graphics layers
        /// are created last.
        /// </summary>
        private void InitializeMapWindow()
        {
            this.Map.Progress += Map_Progress;
            this.MapExtentManager.SetMap(this);
            this.MapExtentManager.DefaultExtent = this.InitialExtent;
            this.MapExtentManager.CustomExtent = this.CustomExtent;
            this.Map.ExtentChanged += Map_ExtentChanged;
            this.MapDrawProxy = new MapDrawProxy(this.Map);
            // The built-in group is initialized immediately, without checking Initialized, unlike
            // the groups created by LayerGroupInitialize.
            DefaultLayerGroupInitialize();
        }

        /// <summary>
        /// Progress fires repeatedly while the map draws, and Scale stays NaN until the map has an
        /// extent; the first event with a numeric scale marks the scale as initialized.
        /// </summary>
        private void Map_Progress(object sender, ProgressEventArgs e)
        {
            esriMap myMap = sender as esriMap;
            if (!double.IsNaN(myMap.Scale))
            {
                // The handler unsubscribes before raising the event, so ScaleInitialized is set
                // and OnMapScaleInitialized fires only once.
                this.Map.Progress -= Map_Progress;
                this.ScaleInitialized = true;
                if (this.OnMapScaleInitialized != null) this.OnMapScaleInitialized(this, new EventArgs());
            }
        }

        /// <summary>
        /// From here on Initialized is true, so groups created later start at once instead of being
        /// queued.
        /// </summary>
        internal void MapComponent_OnLoad(object sender, EventArgs e)
        {
            this.Initialized = true;

            if (this.ProjectDefinedGraphics != null)
            {
                // Only the geometry of each project graphic is passed to
                // GraphicsManager.AddNewGraphic; the list is then emptied and set to null because
                // it is replayed just once.
                foreach (Graphic g in this.ProjectDefinedGraphics)
                    this.GraphicsManager.AddNewGraphic(g.Geometry);

                this.ProjectDefinedGraphics.Clear();
                this.ProjectDefinedGraphics = null;
            }

            // Each group that completes is removed from GroupsForInit later, by the continuation
            // scheduled in LayerGroup_OnInitializationComplete.
            foreach (LayerInitGroup group in this.GroupsForInit)
                group.Initialize();

            ((MapComponent)sender).OnLoad -= MapComponent_OnLoad;
        }

        /// <summary>
        /// GLQuery is marked IsBaseSeparator, and FindBaseSeparator uses its position in Map.Layers
        /// as the insertion index for theme layers. Example: with Map.Layers holding GLQuery,
        /// GLEdit, GLSelect and GLInfo, the first theme layer goes in at index 0 and the next at
        /// index 1, so both draw beneath all four graphics layers.
        /// </summary>
        private void DefaultLayerGroupInitialize()
        {
            LayerInitGroup defaultGroup = new LayerInitGroup(new List<MapLayerProxy>()
            {
                MapLayerProxyFactory.CreateLayerProxy(new SolvelinGraphicsLayer() { ID = "GLInfo", LayerName = "Info", Opacity = 1, VisibleInTOC = true }),
                MapLayerProxyFactory.CreateLayerProxy(new SolvelinGraphicsLayer() { ID = "GLSelect", LayerName = "Select", Opacity = 1, VisibleInTOC = true }),
                MapLayerProxyFactory.CreateLayerProxy(new SolvelinGraphicsLayer() { ID = "GLEdit", LayerName = "Edit", Opacity = 1, VisibleInTOC = true }),
                MapLayerProxyFactory.CreateLayerProxy(new SolvelinGraphicsLayer() { ID = "GLQuery", LayerName = "Query", Opacity = 1, VisibleInTOC = true, IsBaseSeparator = true })
            });
            defaultGroup.OnInitializationComplete += DefaultLayerGroup_OnInitializationComplete;
            defaultGroup.Initialize();
        }

        /// <summary>
        /// The list is walked backwards. With the order Info, Select, Edit, Query, GLQuery is
        /// appended to Map.Layers first and GLInfo last, so GLInfo draws on top. The repeated
        /// Insert(0) into BaseLayers leaves BaseLayers in the original Info-first order.
        /// </summary>
        private void DefaultLayerGroup_OnInitializationComplete(object sender, LayerInitGroupEventArgs e)
        {
            for (int i = e.MapLayerProxyList.Count; i > 0; i--)
            {
                MapLayerProxy layerProxy = e.MapLayerProxyList[i - 1];
                // Stores the layer in the field that matches its ID; the Select layer has no field
                // and is only added.
                SetGraphicLayer(layerProxy.Layer);
                layerProxy.LayerName = ((SolvelinGraphicsLayer)layerProxy.Layer).LayerName;
                layerProxy.Layer.Visible = true;
                AddDefaultLayer(layerProxy);
            }
        }

        /// <summary>
        /// Called when the initial shape files are ready; the initial layer group starts only after
        /// the image-file callback has also run, whichever of the two comes first.
        /// </summary>
        internal void InitShapeFilesInitializationCallback()
        {
            this.InitShapeFilesInitialized = true;
            InitLayersInitialization();
        }

        /// <summary>
        /// Counterpart of the shape-file callback; InitialMapLayers reaches the map only after both
        /// callbacks have been made.
        /// </summary>
        internal void InitImageFilesInitializationCallback()
        {
            this.InitImageFilesInitialized = true;
            InitLayersInitialization();
        }

        /// <summary>
        /// Runs on each callback but acts only when both flags are true; null entries in
        /// InitialMapLayers are dropped before the group is created.
        /// </summary>
        private void InitLayersInitialization()
        {
            if (this.InitShapeFilesInitialized && this.InitImageFilesInitialized)
                LayerGroupInitialize(this.InitialMapLayers.Where(x => x != null).ToList(), true);
        }

        private void LayerGroupInitialize(List<MapLayerProxy> MapLayerProxies)
        {
            LayerGroupInitialize(MapLayerProxies, false);
        }

        /// <summary>
        /// An empty list creates no group, so no completion event, no OnInitLayersAdded and no
        /// OnInitLayersInitializationComplete follow from it. Before the map component has loaded
        /// the group is queued; after that it is initialized at once.
        /// </summary>
        private void LayerGroupInitialize(List<MapLayerProxy> MapLayerProxies, bool InitialMapLayers)
        {
            if (MapLayerProxies.Count > 0)
            {
                LayerInitGroup group = LayerLifeTimeManager.CreateLayerInitGroup(MapLayerProxies);
                group.IsInitialMapLayerGroup = InitialMapLayers;
                group.OnInitializationComplete += LayerGroup_OnInitializationComplete;

                if (this.Initialized)
                {
                    group.Initialize();
                    return;
                }

                this.GroupsForInit.Add(group);
            }
        }

        /// <summary>
        /// The handler unsubscribes first, so a group is added only once.
        /// FromCurrentSynchronizationContext throws when the raising thread has no synchronization
        /// context, so groups must complete on a thread that has one, normally the UI thread; both
        /// the add task and the bookkeeping continuation then run through that context.
        /// </summary>
        private void LayerGroup_OnInitializationComplete(object sender, LayerInitGroupEventArgs e)
        {
            LayerInitGroup group = (LayerInitGroup)sender;
            group.OnInitializationComplete -= LayerGroup_OnInitializationComplete;

            TaskScheduler scheduler = TaskScheduler.FromCurrentSynchronizationContext();

            Task addTask = Task.Factory.StartNew(() =>
            {
                AddLayers(group);
                // Whether this is the initial group comes from the event arguments, not from
                // group.IsInitialMapLayerGroup.
                if (e.IsInitialMapLayerGroup)
                {
                    this.InitLayersAdded = true;
                    if (this.OnInitLayersAdded != null) this.OnInitLayersAdded(this, new MapEventArgs());
                }
            }, CancellationToken.None, TaskCreationOptions.None, scheduler);

            // The continuation runs after the add task whether that task succeeded or faulted,
            // because its options are None. InitLayersInitialized is set only when the initial
            // group itself finishes with no queued group left. Example: if another queued group
            // completes after the initial one, its arguments carry false and the flag stays unset.
            addTask.ContinueWith(x =>
            {
                if (this.GroupsForInit != null)
                {
                    if (this.GroupsForInit.Contains(group))
                        this.GroupsForInit.Remove(group);

                    if (this.GroupsForInit.Count == 0 && e.IsInitialMapLayerGroup)
                    {
                        this.InitLayersInitialized = true;
                        if (this.OnInitLayersInitializationComplete != null) this.OnInitLayersInitializationComplete(this, new MapEventArgs());
                    }
                }
            }, CancellationToken.None, TaskContinuationOptions.None, scheduler);
        }

#region Snapping

        /// <summary>
        /// Bindable cursor settings with change notification; the cursor starts off, with a size of
        /// 10.
        /// </summary>
        public bool SnapDistanceCursorIsEnabled
        {
            get { return this._SnapDistanceCursorIsEnabled; }
            set { this._SnapDistanceCursorIsEnabled = value; NotifyPropertyChanged("SnapDistanceCursorIsEnabled"); }
        } private bool _SnapDistanceCursorIsEnabled = false;

        public double SnapDistanceCursorSize
        {
            get { return this._SnapDistanceCursorSize; }
            set { this._SnapDistanceCursorSize = value; NotifyPropertyChanged("SnapDistanceCursorSize"); }
        } private double _SnapDistanceCursorSize = 10;

#endregion

#region Map Extent Events handling
        /// <summary>
        /// definice udalosti pro MapExtent v mapoveho okna
        /// </summary>
        public event MapProxyEventHandler OnMapExtentChanged;
        /// <summary>
        /// MapExtentManager is told first and CurrentScale is read from it afterwards, so the layer
        /// scale checks and the OnMapExtentChanged listeners all get the scale of the new extent
        /// rather than the previous one.
        /// </summary>
        internal void Map_ExtentChanged(object sender, ExtentEventArgs e)
        {
            //informuji spravce 
            this.MapExtentManager.Map_ExtentChanged(sender, e);

            this.CurrentScale = this.MapExtentManager.GetMapScale();

            //informuji zobrazene vrstvy (aby mohly overit scale dependent vlastnosti)
            foreach (MapLayerProxy l in this.Layers)
                l.CheckScaleVisiblity(this.CurrentScale);

            if (this.OnMapExtentChanged != null) this.OnMapExtentChanged(this, new MapExtentEventArgs(e, this.CurrentScale));
        }
#endregion

#region Map Zoom/sypan handling

        /// <summary>
        /// zoom na STGeometry
        /// </summary>
        /// <param name="cGeometry"></param>
        /// <param name="cRatio"></param>
        public void ZoomToSTGeometry(IList<string> cGeometries, double cRatio, int? cCustomScale)
        {
            // Starts from a new Envelope and unions each parsed extent into it, so the result is
            // always an Envelope and ZoomToGeometry zooms rather than pans, even when every input
            // is a point. Example: two points give an envelope spanning both, which is then zoomed
            // to with cRatio. An empty list passes the new Envelope unchanged.
            Envelope e = new Envelope();
            Geometry g;

            foreach (string geoms in cGeometries)
            {
                g = GeometryParser.ParseSTGeometry(geoms);
                e = e.Union(g.Extent);
            }

            ZoomToGeometry(e, cRatio, cCustomScale);
        }

        /// <summary>
        /// A single geometry keeps its own type, so a point is panned to instead of zoomed to.
        /// </summary>
        public void ZoomToSTGeometry(string cGeometry, double cRatio, int? cCustomScale)
        {
            Geometry g = GeometryParser.ParseSTGeometry(cGeometry);
            ZoomToGeometry(g, cRatio, cCustomScale);
        }

        /// <summary>
        /// zoom na WKTGeometry
        /// </summary>
        /// <param name="cGeometry"></param>
        /// <param name="cRatio"></param>
        public void ZoomToWKTGeometry(IList<string> cGeometries, double cRatio, int? cCustomScale)
        {
            // Same union of extents as the ST overload, but each string is parsed as WKT.
            Envelope e = new Envelope();
            Geometry g;

            foreach (string geoms in cGeometries)
            {
                g = GeometryParser.ParseWKTGeometry(geoms);
                e = e.Union(g.Extent);
            }

            ZoomToGeometry(e, cRatio, cCustomScale);
        }

        public void ZoomToWKTGeometry(string cGeometry, double cRatio, int? cCustomScale)
        {
            Geometry g = GeometryParser.ParseWKTGeometry(cGeometry);
            ZoomToGeometry(g, cRatio, cCustomScale);
        }

        /// <summary>
        /// zoom na WKBGeometry
        /// </summary>
        /// <param name="cGeometry"></param>
        /// <param name="cRatio"></param>
        public void ZoomToWKBGeometry(IList<byte[]> cGeometries, double cRatio,int? cCustomScale)
        {
            // Same union of extents, with each byte array parsed as WKB.
            Envelope e = new Envelope();
            Geometry g;

            foreach (byte[] geoms in cGeometries)
            {
                g = GeometryParser.ParseWKBGeometry(geoms);
                e = e.Union(g.Extent);
            }

            ZoomToGeometry(e, cRatio, cCustomScale);
        }

        /// <summary>
        /// NetTopologySuite parses the bytes once only to test for a collection. A collection,
        /// which includes multipoints, is split into its parts, each part is re-encoded as WKB and
        /// passed to the list overload, so the zoom covers the union of their extents. Any other
        /// geometry is parsed a second time by GeometryParser into an ArcGIS geometry.
        /// </summary>
        public void ZoomToWKBGeometry(byte[] cGeometry, double cRatio, int? cCustomScale)
        {
            WKBReader reader = new WKBReader();
            IGeometry g = reader.Read(cGeometry);

            if (g is IGeometryCollection)
            {
                ZoomToWKBGeometry(((IGeometryCollection)g).Geometries.Select(x => x.AsBinary()).ToArray(),cRatio,cCustomScale);
                return;
            }
            Geometry geom = GeometryParser.ParseWKBGeometry(cGeometry);
            ZoomToGeometry(geom, cRatio, cCustomScale);
        }
        /// <summary>
        /// zoom na Geometry
        /// </summary>
        /// <param name="cGeometry"></param>
        /// <param name="cRatio"></param>
        public void ZoomToGeometry(Geometry cGeometry, double cRatio, int? cCustomScale)
        {
            // With no custom scale, a MapPoint goes to PanToExtent because its extent has zero
            // width and height; other geometries are zoomed to their extent with cRatio. With a
            // custom scale, the map is set to that scale and panned to the extent, and cRatio is
            // ignored.
            if (cCustomScale == null)
            {
                if (cGeometry is MapPoint)
                    this.PanToExtent(cGeometry.Extent, cRatio);
                else
                    this.ZoomToExtent(cGeometry.Extent, cRatio);
            }
            else
            {
                this.SetUserScaleAndPan((int)cCustomScale, cGeometry.Extent);
            }
        }


        /// <summary>
        /// zoom na rozsah
        /// </summary>
        /// <param name="Extent"></param>
        public void ZoomToExtent(Envelope Extent)
        {
            // This method and the extent and scale methods below forward their arguments unchanged
            // to MapExtentManager, which received the map in InitializeMapWindow.
            this.MapExtentManager.ZoomToExtent(Extent);
        }

        /// <summary>
        /// zoom na rozsah vcetne ratio
        /// </summary>
        /// <param name="Extent"></param>
        /// <param name="Ratio"></param>
        public void ZoomToExtent(Envelope Extent, double Ratio)
        {
            this.MapExtentManager.ZoomToExtent(Extent, Ratio);
        }

        /// <summary>
        /// pan na rozsah vcetne ratio
        /// </summary>
        /// <param name="Extent"></param>
        /// <param name="Ratio"></param>
        public void PanToExtent(Envelope Extent, double Ratio)
        {
            this.MapExtentManager.PanToExtent(Extent, Ratio);
        }

        /// <summary>
        /// pan na rozsah
        /// </summary>
        /// <param name="Extent"></param>
        public void PanToExtent(Envelope Extent)
        {
            this.MapExtentManager.PanToExtent(Extent);
        }

        /// <summary>
        /// nastaveni nove uzivatelske mereni
        /// </summary>
        /// <param name="UserScale"></param>
        public void SetUserScale(int UserScale)
        {
            this.MapExtentManager.SetUserScale(UserScale);
        }
        /// <summary>
        /// nastaveni nove uzivatelske mereni + panu na novy extent
        /// </summary>
        /// <param name="UserScale"></param>
        /// <param name="Extent"></param>
        public void SetUserScaleAndPan(int UserScale, Envelope Extent)
        {
            this.MapExtentManager.SetUserScaleAndPan(UserScale, Extent);
        }

        /// <summary>
        /// syncrhonizace mezi extentem a mereni
        /// </summary>
        /// <param name="UserScale"></param>
        /// <param name="Extent"></param>
        public void SynchronizeExtent(double UserScale, Envelope Extent)
        {
            this.MapExtentManager.SynchronizeExtent(UserScale, Extent);
        }

        /// <summary>
        /// zoom na pocatecni rozsah
        /// </summary>
        public void ZoomToInitialExtent()
        {
            this.MapExtentManager.ZoomToInitialExtent();
        }

        /// <summary>
        /// zoom na custom extent (minuly)
        /// </summary>
        public void ZoomToCustomExtent()
        {
            this.MapExtentManager.ZoomToCustomExtent();
        }
		
		/// <summary>
		/// The Show methods turn text or bytes into an ArcGIS geometry and add it to GLInfo under
		/// cGraphicName, so HideGeometry can remove it by that name; GLInfo is set only once the
		/// built-in group has completed.
		/// </summary>
		public void ShowSTGeometry(string cGeometry, string cGraphicName, IGraphicDisplayParams cGraphicDisplayParams)
		{
			Geometry geom = GeometryParser.ParseSTGeometry(cGeometry);
            ShowGeometry(geom, cGraphicName, cGraphicDisplayParams);
        }

        public void ShowWKTGeometry(string cGeometry, string cGraphicName, IGraphicDisplayParams cGraphicDisplayParams)
		{
			Geometry geom = GeometryParser.ParseWKTGeometry(cGeometry);
            ShowGeometry(geom, cGraphicName, cGraphicDisplayParams);
        }

        public void ShowWKBGeometry(byte[] cGeometry, string cGraphicName, IGraphicDisplayParams cGraphicDisplayParams)
		{
            Geometry geom = GeometryParser.ParseWKBGeometry(cGeometry);
            ShowGeometry(geom, cGraphicName, cGraphicDisplayParams);
        }

        /// <summary>
        /// The symbol is chosen by geometry type. Points and multipoints get a marker in
        /// BoundaryColor, polylines get a line, and polygons and envelopes get a fill bordered in
        /// BoundaryColor. Any other type leaves sym null.
        /// </summary>
        private void ShowGeometry(Geometry cGeometry, string cGraphicName, IGraphicDisplayParams cGraphicDisplayParams)
        {
            Symbol sym = null;

            if (cGeometry is MapPoint || cGeometry is MultiPoint)
            {
                sym = new SimpleMarkerSymbol()
                {
                    Color = new SolidColorBrush(cGraphicDisplayParams.BoundaryColor),
                    Size = cGraphicDisplayParams.PointSize,
                    Style = (SimpleMarkerSymbol.SimpleMarkerStyle)cGraphicDisplayParams.MarkerStyle,
                    Angle = cGraphicDisplayParams.MarkerAngle
                };                
            }
            else if (cGeometry is Polyline)
            {
                sym = new SimpleLineSymbol()
                {
                    Color = new SolidColorBrush(cGraphicDisplayParams.BoundaryColor),
                    Width = cGraphicDisplayParams.LineWidth,
                    Style = (SimpleLineSymbol.LineStyle)cGraphicDisplayParams.LineStyle
                };
            }
            else if (cGeometry is Polygon || cGeometry is Envelope)
            {
                sym = new SimpleFillSymbol()
                {
                    BorderThickness = cGraphicDisplayParams.LineWidth,
                    BorderBrush = new SolidColorBrush(cGraphicDisplayParams.BoundaryColor),
                    Fill = new SolidColorBrush(cGraphicDisplayParams.FillColor)
                };
            }

            Graphic graph = new Graphic()
            {
                Symbol = sym,
                Geometry = cGeometry
            };
            // Several graphics may share one name; HideGeometry removes every one of them.
            graph.Attributes.Add("CustomName",cGraphicName);

            this.GLInfo.Graphics.Add(graph);
        }

        /// <summary>
        /// Graphics match when their CustomName attribute Equals the given name. The lazy query is
        /// copied with ToArray before removal, because removing from Graphics while the query still
        /// enumerates it would change the collection under the enumerator.
        /// </summary>
        public void HideGeometry(string cGraphicName)
        {
            string attrKeyName = "CustomName";

            IEnumerable<Graphic> myGraph = from gs in this.GLInfo.Graphics
                              where gs.Attributes.ContainsKey(attrKeyName) //obsahuje
                              && gs.Attributes[attrKeyName].Equals(cGraphicName) //a je to
                              select gs;

            foreach (Graphic gd in myGraph.ToArray())
                this.GLInfo.Graphics.Remove(gd);
        }

#endregion

#region Graphic Layers handling

        /// <summary>
        /// Filled before the map component loads; MapComponent_OnLoad replays the geometries and
        /// then sets this to null.
        /// </summary>
        internal List<Graphic> ProjectDefinedGraphics { get; set; }
        /// <summary>
        /// Always returns the graphics of the original Edit layer, even while SetEditLayer has put
        /// another layer into GLEdit.
        /// </summary>
        public GraphicCollection MapGraphics
        {
            get
            {
                return this.GLEditOrig.Graphics;
            }
        }

        public GraphicsManager GraphicsManager
        {
            get { return _GraphicsManager; }
            set
            {
                _GraphicsManager = value;
                NotifyPropertyChanged("GraphicsManager");
            }
        }
        private Solvelin.WebGIS.Kernel.Map.Graphics.GraphicsManager _GraphicsManager;

        /// <summary>
        /// Polylines get the info line symbol and polygons the info fill symbol; everything else,
        /// including envelopes and multipoints, gets the info marker symbol.
        /// </summary>
        public Symbol GetInfoSymbol(Graphic Graphic)
        {
            Geometry myGeometry = Graphic.Geometry;
            Symbol myResult = MapGraphicSymbols.InfoMarkerSymbol;

            if (myGeometry is Polyline)
                return MapGraphicSymbols.InfoLineSymbol;
            if (myGeometry is Polygon)
                return MapGraphicSymbols.InfoFillSymbol;

            return myResult;
        }
#endregion

#region Map Object changes - Events definitions
        /// <summary>
        /// These events are raised on the thread that makes the change; OnLayerAdded and
        /// OnLayerRemoved carry the layer proxy in MapLayerEventArgs.TargetServiceLayer.
        /// </summary>
        public event MapProxyEventHandler OnLayerAdded;
        public event MapProxyEventHandler OnLayerRemoved;
        public event MapProxyEventHandler OnGLEditChanged;
        public event MapProxyEventHandler OnLayerSelectionChanged;
        public event MapProxyEventHandler OnSubLayerSelectionChanged;
        public event MapProxyEventHandler OnSubLayerQueryPrepare;
        public event MapProxyEventHandler OnSubLayerEditPrepare;
        public event MapProxyEventHandler OnInitLayersAdded;
        public event MapProxyEventHandler OnInitLayersInitializationComplete;

        /// <summary>
        /// definice manageru tocu pro dana mapoveho okna
        /// </summary>
        public MapProxyTocManager TocManager
        {
            get { return _TocManager; }
            set
            {
                _TocManager = value;
                NotifyPropertyChanged("TocManager");
            }
        }
        private MapProxyTocManager _TocManager;
        /// <summary>
        /// za inicializaca vrstev
        /// </summary>
        public List<MapLayerProxy> InitialMapLayers { get; private set; }

        /// <summary>
        /// definice kolekce baseLayers pro mapoveho okna
        /// </summary>
        public ObservableCollection<MapLayerProxy> BaseLayers
        {
            get { return _BaseLayers; }
            set
            {
                _BaseLayers = value;
                NotifyPropertyChanged("BaseLayers");
            }
        }
        /// <summary>
        /// Filled only by AddDefaultLayer, so it holds the built-in graphics layers, Info first;
        /// theme layers go into Layers instead.
        /// </summary>
        ObservableCollection<MapLayerProxy> _BaseLayers =
            new ObservableCollection<MapLayerProxy>();
        /// <summary>
        /// definice kolekce layers pro mapoveho okna
        /// </summary>
        public ObservableCollection<MapLayerProxy> Layers
        {
            get { return _Layers; }
            set
            {
                _Layers = value;
                NotifyPropertyChanged("Layers");
            }
        }
        /// <summary>
        /// Top-first order: index 0 is the topmost theme layer, the reverse of Map.Layers.
        /// LayerTocUnits keeps one TOC entry per layer at the same index, because both collections
        /// are inserted into, removed from and moved together.
        /// </summary>
        ObservableCollection<MapLayerProxy> _Layers =
            new ObservableCollection<MapLayerProxy>();

        /// <summary>
        /// definice kolekce LegendAndLayers pro mapoveho okna
        /// </summary>
        public ObservableCollection<LayerTocUnit> LayerTocUnits
        {
            get { return _LayerTocUnits; }
            set
            {
                _LayerTocUnits = value;
                NotifyPropertyChanged("LayerTocUnits");
            }
        }
        ObservableCollection<LayerTocUnit> _LayerTocUnits =
            new ObservableCollection<LayerTocUnit>();
        /// <summary>
        /// definice kolekce SelectedLayers pro mapoveho okna
        /// </summary>
        public ObservableCollection<MapLayerProxy> SelectedLayers
        {
            get { return _SelectedLayers; }
            set
            {
                _SelectedLayers = value;
                NotifyPropertyChanged("SelectedLayers");
            }
        }
        /// <summary>
        /// Kept in step with each proxy's IsSelected flag by SelectLayer and ClearSelectedLayer.
        /// </summary>
        ObservableCollection<MapLayerProxy> _SelectedLayers =
            new ObservableCollection<MapLayerProxy>();
        /// <summary>
        /// definice kolekce LayerWithSelectedSubLayer pro mapoveho okna
        /// </summary>
        public ObservableCollection<StructuredLayerProxy> LayersWithSelectedSubLayers
        {
            get { return _LayersWithSelectedSubLayers; }
            set
            {
                _LayersWithSelectedSubLayers = value;
                NotifyPropertyChanged("LayersWithSelectedSubLayers");
            }
        }
        /// <summary>
        /// Structured layers that have at least one selected sublayer, kept up to date by
        /// AcceptSubLayerSelectionChanged and trimmed directly whenever sublayer selection is
        /// cleared.
        /// </summary>
        ObservableCollection<StructuredLayerProxy> _LayersWithSelectedSubLayers =
            new ObservableCollection<StructuredLayerProxy>();
       
        public bool SingleSubLayerSelection
        {
            get { return _SingleSubLayerSelection; }
            set
            {
                _SingleSubLayerSelection = value;
                NotifyPropertyChanged("SingleSubLayerSelection");
            }
        }
        private bool _SingleSubLayerSelection = false;

        /// <summary>
        /// SingleSubLayerSelection, EditableLayerSelected and QueryableLayerSelected are recomputed
        /// together by CheckSingleSubLayerSelection.
        /// </summary>
        public bool EditableLayerSelected
        {
            get { return _EditableLayerSelected; }
            set
            {
                _EditableLayerSelected = value;
                NotifyPropertyChanged("EditableLayerSelected");
            }
        }
        private bool _EditableLayerSelected = false;

        public bool QueryableLayerSelected
        {
            get { return _QueryableLayerSelected; }
            set
            {
                _QueryableLayerSelected = value;
                NotifyPropertyChanged("QueryableLayerSelected");
            }
        }
        private bool _QueryableLayerSelected = false;

        /// <summary>
        /// Returns a lazy query, so it reflects the collections when it is enumerated. A queryable
        /// layer qualifies when it is selected itself or has a selected sublayer.
        /// </summary>
        public IEnumerable<MapLayerProxy> GetLayersForQuery()
        {
            return this.Layers
                .Where(x => x is IQueryableLayerProxy)
                .Where(x => this.LayersWithSelectedSubLayers.Contains(x) || x.IsSelected);
        }

        /// <summary>
        /// definice handleru pro azivotni cyklus vrstev
        /// </summary>
        /// <param name="cMap"></param>
        private void SetLayerHandlers(MapLayerProxy cLayer)
        {
            cLayer.MapLayerHandlerDef = this._MapLayerHandlerDef;
            // ManageLayerHandlers unsubscribes before it subscribes, so calling this again for the
            // same layer, as the refresh manager does through its callback, does not attach the
            // handlers twice.
            ManageLayerHandlers(cLayer, true);
        }

        /// <summary>
        /// metoda pro pridani mapove vrstvy na OBA layery
        /// </summary>
        /// <param name="MapLayerProxy"></param>
        private void AddDefaultLayer(MapLayerProxy MapLayerProxy)
        {
            // Built-in layers get SuppressChangeTocPosition and are appended to the end of
            // Map.Layers rather than inserted at the base separator; they go into BaseLayers but
            // not into Layers or LayerTocUnits.
            MapLayerProxy.SuppressChangeTocPosition = true;
            this.BaseLayers.Insert(0, MapLayerProxy);
            this.Map.Layers.Add(MapLayerProxy.Layer);
        }

        /// <summary>
        /// The layers go through an init group, so they appear on the map only after the group
        /// completes, in a task on the UI thread.
        /// </summary>
        public void AddLayers(List<MapLayerProxy> MapLayerProxies)
        {
            this.LayerGroupInitialize(MapLayerProxies);
        }

        /// <summary>
        /// Current map layers and the new visible layers are registered with a
        /// LayerVisibilityManager, with DisableVisibility called before the inserts and
        /// SetVisibility after. The list is walked from last to first, and each AddLayer inserts at
        /// the separator and at index 0 of Layers. Example: for A, B, C, Layers becomes A, B, C and
        /// Map.Layers becomes C, B, A, GLQuery, so A ends up topmost.
        /// </summary>
        private void AddLayers(LayerInitGroup IniGroup)
        {
            LayerVisibilityManager lm = new LayerVisibilityManager();

            foreach (var l in this.Map.Layers)
                lm.AddLayer(l);

            lm.DisableVisibility();

            for (int i = IniGroup.MapLayerProxyList.Count; i > 0; i--)
            {
                MapLayerProxy layerProxy = IniGroup.MapLayerProxyList[i - 1];
                this.AddLayer(layerProxy);
                if (layerProxy.Visibility)
                {
                    lm.AddNewLayer(layerProxy.Layer);
                }
            }
            lm.SetVisibility();
            UpdateCopyright();
        }

        /// <summary>
        /// metoda pro pridani mapove vrstvy na TOC
        /// </summary>
        /// <param name="MapLayerProxy"></param>
        private void AddLayer(MapLayerProxy MapLayerProxy)
        {
            AddLayer(MapLayerProxy, FindBaseSeparator());
        }

        /// <summary>
        /// Handlers are attached and DefaultVisibility is applied before the layer is inserted.
        /// MapLayerOffset is a bottom-first Map.Layers index, while Layers and LayerTocUnits always
        /// take the layer at top-first index 0.
        /// </summary>
        private void AddLayer(MapLayerProxy MapLayerProxy, int MapLayerOffset)
        { 
        
            this.SetLayerHandlers(MapLayerProxy);
            MapLayerProxy.Layer.Visible = MapLayerProxy.DefaultVisibility;

            this.Layers.Insert(0, MapLayerProxy);
            this.LayerTocUnits.Insert(0, new LayerTocUnit(MapLayerProxy));
            this.Map.Layers.Insert(MapLayerOffset, MapLayerProxy.Layer);


            if (MapLayerProxy.Initialized)
                CheckLayerScaleVisibility(MapLayerProxy);
            else
            {
                // One handler serves both success and failure, so the subscription is always
                // released and the scale check runs either way.
                MapLayerProxy.OnLayerInitialized += MapLayerProxy_OnLayerInitialized;
                MapLayerProxy.OnLayerInitializationFailed += MapLayerProxy_OnLayerInitialized;
            }

            if (this.OnLayerAdded != null) this.OnLayerAdded(this, new MapLayerEventArgs() { TargetServiceLayer = MapLayerProxy });

        }

        void MapLayerProxy_OnLayerInitialized(MapLayerProxy sender, EventArgs e)
        {
            sender.OnLayerInitialized -= MapLayerProxy_OnLayerInitialized;
            sender.OnLayerInitializationFailed -= MapLayerProxy_OnLayerInitialized;
            this.CheckLayerScaleVisibility(sender);
        }


        private void CheckLayerScaleVisibility(MapLayerProxy cLayer)
        { 
            cLayer.CheckScaleVisiblity(this.CurrentScale);
        }

        #region Layer handlers

        /// <summary>
        /// The handlers are always removed first and added back only when cAdd is true, so the same
        /// method attaches and detaches without stacking duplicates. Layer visibility is watched on
        /// every layer; sublayer selection and sublayer visibility only on structured layers.
        /// </summary>
        private void ManageLayerHandlers(MapLayerProxy cLayerProxy, bool cAdd)
        {
            //vzdy smazat eventhandler jestli tam je
            cLayerProxy.OnLayerVisibilityChanged -= Layer_OnLayerVisibilityChanged;

            if (cAdd) //pridat event handler alizakladni akce
            {
                cLayerProxy.OnLayerVisibilityChanged += Layer_OnLayerVisibilityChanged;
            }

            if (cLayerProxy is ServiceLayerProxy)
            {
                ServiceLayerProxy myServiceLayerProxy = (ServiceLayerProxy)cLayerProxy;

                if (cLayerProxy is StructuredLayerProxy)
                {
                    StructuredLayerProxy mySLP = (StructuredLayerProxy)cLayerProxy;

                    mySLP.OnSubLayerSelectionChanged -= this.StructuredLayer_OnSubLayerSelectionChanged;
                    if (cAdd)
                    {
                        mySLP.OnSubLayerSelectionChanged += this.StructuredLayer_OnSubLayerSelectionChanged;
                    }

                    mySLP.OnSubLayerVisibilityChanged -= this.StructuredLayer_OnSubLayerVisibilityChanged;
                    if (cAdd)
                    {
                        mySLP.OnSubLayerVisibilityChanged += this.StructuredLayer_OnSubLayerVisibilityChanged;
                    }

                }
            }

        }

        #endregion

        /// <summary>
        /// Builds a new proxy from each selected one and skips those for which the factory returns
        /// null. The copies go through a normal init group, so they are placed above the existing
        /// theme layers.
        /// </summary>
        public void CopySelectedLayers()
        {
            List<MapLayerProxy> tmpList = new List<MapLayerProxy>();

            foreach (MapLayerProxy mapLayer in this.SelectedLayers)
            {
                MapLayerProxy cpLayer = MapLayerProxyFactory.CreateLayerProxy(mapLayer);
                if(cpLayer != null)
                    tmpList.Add(cpLayer);
            }

            this.AddLayers(tmpList);
        }

        /// <summary>
        /// Odstranění vrstev označených v TOCu.
        /// </summary>
        public void RemoveSelectedLayers()
        {
            this.RemoveLayers(this.SelectedLayers);
        }

        /// <summary>
        /// Layers that are being edited stay in place. The removals iterate tmpList rather than the
        /// argument, because RemoveLayer removes entries from SelectedLayers, which is the
        /// collection RemoveSelectedLayers passes in.
        /// </summary>
        public void RemoveLayers(ICollection<MapLayerProxy> Layers)
        {
            LayerVisibilityManager lm = new LayerVisibilityManager();
            List<MapLayerProxy> tmpList = new List<MapLayerProxy>();

            foreach (MapLayerProxy layerProxy in Layers.ToArray())
            {
                if (!layerProxy.IsEdited)
                {
                    lm.AddXLayer(layerProxy.Layer);
                    tmpList.Add(layerProxy);
                }
            }
            foreach (var l in this.Map.Layers)
                lm.AddLayer(l);

            lm.DisableVisibility();
            foreach (MapLayerProxy mapLayerProxy in tmpList)
                this.RemoveLayer(mapLayerProxy);
            
            lm.SetVisibility();
        }

        /// <summary>
        /// The current GLEdit layer is never removed. Otherwise the steps run from bookkeeping to
        /// map: handlers, selection lists, Layers, the TOC entry, and then the map layer, which is
        /// hidden before removal. The flags are recomputed and the proxy is disposed before
        /// OnLayerRemoved is raised, so listeners receive a disposed proxy.
        /// </summary>
        private void RemoveLayer(MapLayerProxy MapLayerProxy)
        {
            //vyjimka pro vrstvu GLEdit
            if (MapLayerProxy.Layer == this.GLEdit) return;

            ManageLayerHandlers(MapLayerProxy, false);

            if (MapLayerProxy is StructuredLayerProxy)
            {
                StructuredLayerProxy myMapLayerProxy = (StructuredLayerProxy)MapLayerProxy;
                if (this.LayersWithSelectedSubLayers.Contains(myMapLayerProxy)) this.LayersWithSelectedSubLayers.Remove(myMapLayerProxy);
            }
            if (this.SelectedLayers.Contains(MapLayerProxy)) this.SelectedLayers.Remove(MapLayerProxy);


            if (this.Layers.Contains(MapLayerProxy)) this.Layers.Remove(MapLayerProxy);


            LayerTocUnit myLLuToRemove = this.LayerTocUnits.Where(x => x.Layer == MapLayerProxy).FirstOrDefault();
            if (myLLuToRemove != null) this.LayerTocUnits.Remove(myLLuToRemove);
            
            Layer layerToRemove = MapLayerProxy.Layer;
            if (this.Map.Layers.Contains(layerToRemove))
            {
                layerToRemove.Visible = false;
                this.Map.Layers.Remove(layerToRemove);
            }
            
            CheckSingleSubLayerSelection();
            MapLayerProxy.Dispose();

            if (this.OnLayerRemoved != null) this.OnLayerRemoved(this, new MapLayerEventArgs() { TargetServiceLayer = MapLayerProxy });
        }

        /// <summary>
        /// Only service layers are refreshed. Their handlers are detached first, and
        /// SetLayerHandlers is passed to the refresh manager so it can attach them again.
        /// </summary>
        private void LayerProxy_OnPreRefresh(MapLayerProxy cLayer)
        {
            if (cLayer is ServiceLayerProxy)
            {
                LayerLifeTimeManager.CheckLayerToken(cLayer);
                //smazat handlery
                ManageLayerHandlers(cLayer, false);

                var refreshItem = this.LayerTocUnits.Where(x => x.Layer == cLayer).FirstOrDefault();
                if (refreshItem != null)
                {
                    LayerRefreshManager rManager = new LayerRefreshManager(this.Map, this.Layers,
                        refreshItem, SetLayerHandlers);
                    rManager.Execute();
                }
            }
        }

        /// <summary>
        /// metoda na zmenu offsetu u vrstev
        /// </summary>
        /// <param name="LayerIndex"></param>
        /// <param name="Delta"></param>
        internal void ChangeLayerOffset(int LayerIndex, int Delta)
        {
            // LayerIndex counts top-first in Layers, and a positive Delta moves the layer down the
            // list. Because theme layers fill Map.Layers bottom-first from index 0, the map index
            // is Count minus LayerIndex minus 1, and the target subtracts Delta. Example: with 5
            // layers, LayerIndex 1 and Delta 1, the layer moves from 1 to 2 in Layers and from 3
            // to 2 in the map.
            MapLayerProxy mylayer = this.Layers[LayerIndex];
            LayerTocUnit mylayerlegeng = this.LayerTocUnits[LayerIndex];

            var myLegend = mylayer.LegendDef;

            this.Layers.Remove(mylayer);
            this.LayerTocUnits.Remove(mylayerlegeng);
            this.Layers.Insert(LayerIndex + Delta, mylayer);
            this.LayerTocUnits.Insert(LayerIndex + Delta, mylayerlegeng);

            // Only the moved map layer is registered with the visibility manager, so its
            // visibility is switched off during MoveLayer and restored afterwards.
            var tmpLayer = this.Map.Layers[this.Layers.Count - LayerIndex - 1];

            LayerVisibilityManager lm = new LayerVisibilityManager();
            lm.AddLayer(tmpLayer);
            lm.DisableVisibility();

            this.Map.MoveLayer(this.Layers.Count - LayerIndex - 1, this.Layers.Count - LayerIndex - 1 - Delta);
            lm.SetVisibility();
        }

        private void ResetLegend(ref FrameworkElement x)
        {
            x = null;
        }

        /// <summary>
        /// SetEditLayer can swap this layer out, and every assignment raises OnGLEditChanged.
        /// RemoveLayer compares against the current value.
        /// </summary>
        internal GraphicsLayer GLEdit
        {
            get { return _GLEdit; }
            set 
            { 
                _GLEdit = value;
                NotifyGLEditChanged();
            }
        }
        /// <summary>
        /// The built-in Edit layer as SetGraphicLayer captured it; MapGraphics and RestoreEditLayer
        /// read it.
        /// </summary>
        internal GraphicsLayer GLEditOrig
        {
            get { return _GLEditOrig; }
            private set { _GLEdit = value; }
        }
        private GraphicsLayer _GLEdit;
        private GraphicsLayer _GLEditOrig;

        public GraphicsLayer GLInfo { get { return _GLInfo; } }

        /// <summary>
        /// metoda pro dosazeni grafickych vrstev
        /// </summary>
        /// <param name="GL"></param>
        private void SetGraphicLayer(Layer GL)
        {
            // Layers are matched by ID, and the fields are written directly, so no OnGLEditChanged
            // is raised at startup. GLInfo and GLQuery are made non-hit-testable so they ignore
            // mouse input; GLEdit keeps its hit testing.
            switch (GL.ID)
            { 
                case "GLEdit":
                    this._GLEdit = (GraphicsLayer)GL;
                    this._GLEditOrig = this._GLEdit;
                    break;

                case "GLInfo":
                    this._GLInfo = (GraphicsLayer)GL;
                    this._GLInfo.IsHitTestVisible = false;
                    break;

                case "GLQuery":
                    this._GLQuery = (GraphicsLayer)GL;
                    this._GLQuery.IsHitTestVisible = false;
                    break;
            }
        }

        private void NotifyGLEditChanged()
        {
            if (this.OnGLEditChanged != null) this.OnGLEditChanged(this, new MapDefaultLayerEventArgs() { TargetLayer = this.GLEdit });
        }

        /// <summary>
        /// Raises OnGLEditChanged even when the same layer is set again.
        /// </summary>
        public void SetEditLayer(GraphicsLayer Layer)
        {
            this.GLEdit = Layer;
        }

        public void RestoreEditLayer()
        {
            this.GLEdit = this._GLEditOrig;
        }

        /// <summary>
        /// pomaca spravce digitalizace pro zjisteni pritomnosti prazdneho mapoveho okna
        /// </summary>
        /// <returns></returns>
        public bool MapContainsThemeLayer()
        {
            // Returns true as soon as any map layer is not a GraphicsLayer, so the built-in
            // graphics layers never count and a map holding only graphics layers counts as empty.
            bool myResult = false;
            foreach (var l in Map.Layers)
            {
                if (!(l is GraphicsLayer)) 
                { 
                    myResult = true;
                    break;
                }
            }

            return myResult;
        }

        /// <summary>
        /// najdeni vrstvy
        /// </summary>
        /// <param name="LayerUrl"></param>
        /// <returns></returns>
        public MapLayerProxy FindLayer(string LayerUrl)
        {
            return this.FindLayer(LayerUrl, null);
        }

        /// <summary>
        /// Only service layer proxies are searched, top-first, and the first match wins. With a
        /// null or empty LayerName any URL match counts; otherwise both the URL and the name must
        /// be equal.
        /// </summary>
        public MapLayerProxy FindLayer(string LayerUrl, string LayerName)
        {
            MapLayerProxy myResult = null;

            foreach (MapLayerProxy slayer in this.Layers)
            {
                if (slayer is ServiceLayerProxy)
                {
                    ServiceLayerProxy myMapLayerProxy = (ServiceLayerProxy)slayer;
                    if (myMapLayerProxy.Url == LayerUrl && string.IsNullOrEmpty(LayerName)) 
                    { 
                        myResult = slayer;
                        break;
                    }
                    if (myMapLayerProxy.Url == LayerUrl && myMapLayerProxy.LayerName == LayerName) 
                    { 
                        myResult = slayer;
                        break;
                    }
                }

            }
            return myResult;
        }

        /// <summary>
        /// Returns the first service layer, top-first, whose LayerName equals the given name, or
        /// null when none does.
        /// </summary>
        public MapLayerProxy FindLayerByName(string LayerName)
        {
            MapLayerProxy myResult = null;

            foreach (MapLayerProxy slayer in this.Layers)
            {
                if (slayer is ServiceLayerProxy)
                {
                    ServiceLayerProxy myMapLayerProxy = (ServiceLayerProxy)slayer;
                    if (myMapLayerProxy.LayerName == LayerName)
                    {
                        myResult = slayer;
                        break;
                    }
                }

            }
            return myResult;
        }

        /// <summary>
        /// Counts the map layers below the first separator graphics layer. If no separator exists
        /// it returns Map.Layers.Count, and new layers are then appended on top.
        /// </summary>
        private int FindBaseSeparator()
        {
            int myResult = 0;
            foreach (var l in this.Map.Layers)
            {
                if (l is SolvelinGraphicsLayer && ((SolvelinGraphicsLayer)l).IsBaseSeparator) break;

                myResult++;
            }
            return myResult;
        }

        /// <summary>
        /// ClearSelectedLayer and SelectLayer both set the proxy flag first and then update the
        /// collection, skipping duplicates and absent entries, so repeated calls leave the
        /// collection unchanged.
        /// </summary>
        public void ClearSelectedLayer(MapLayerProxy Layer)
        {
            Layer.IsSelected = false;

            if (this.SelectedLayers.Contains(Layer))
                this.SelectedLayers.Remove(Layer);
        }

        public void SelectLayer(MapLayerProxy Layer)
        {
            Layer.IsSelected = true;
            
            if (!this.SelectedLayers.Contains(Layer))
                this.SelectedLayers.Add(Layer);
        }

        /// <summary>
        /// Zooms to the layer's full extent enlarged 1.1 times for a margin. Example: an extent
        /// 1000 wide becomes 1100 wide around the same centre. Nothing happens when the extent is
        /// missing, or when the layer's WKID differs from the map's, because no projection is done
        /// here.
        /// </summary>
        void LayerProxy_OnPreZoom(MapLayerProxy sender)
        {
            if (sender.Layer.FullExtent != null)
            {
                if (sender.Layer.SpatialReference == null || sender.Layer.SpatialReference.WKID == this.Map.Extent.SpatialReference.WKID)
                {
                    this.Map.ZoomTo(sender.Layer.FullExtent.Expand(1.1));
                }
            }
        }


        void LayerProxy_OnPreDelete(MapLayerProxy sender)
        {
            this.RemoveLayer(sender);
        }

        /// <summary>
        /// mySingleSelection is true exactly when Ctrl is held. Without Ctrl every other layer is
        /// deselected; clicking the only selected layer deselects it, and clicking one of several
        /// selected layers leaves it as the sole selection. With Ctrl the clicked layer is toggled.
        /// Example: with A and B selected, clicking B clears A and keeps B; clicking B again finds
        /// a count of 1 and clears it.
        /// </summary>
        void LayerProxy_OnPreSelect(MapLayerProxy sender)
        {
            int mySelCountBefore = this.SelectedLayers.Count;

            bool mySingleSelection = true;

            if ((Keyboard.Modifiers & ModifierKeys.Control) == 0)
            {
                mySingleSelection = false;
                foreach (MapLayerProxy otherlayer in this.Layers)
                {
                    if (sender != otherlayer && otherlayer.IsSelected)
                        this.ClearSelectedLayer(otherlayer);
                }
            }

            if (sender.IsSelected)
            {
                int mySelCountAfter = this.SelectedLayers.Count;
                if (mySelCountBefore == 1 || (mySelCountAfter > 1 && mySingleSelection == true)) this.ClearSelectedLayer(sender);
            }
            else
                this.SelectLayer(sender);

            if (this.OnLayerSelectionChanged != null) this.OnLayerSelectionChanged(this, new MapLayerEventArgs() { TargetServiceLayer = sender });
        }

        /// <summary>
        /// Works as a toggle: if any layer is unselected, every layer gets selected, and only when
        /// all are already selected are all cleared. The decision compares counts, so it depends on
        /// SelectedLayers holding only layers from Layers.
        /// </summary>
        public void SelectAllLayers()
        {
            bool selectAll = this.SelectedLayers.Count < this.Layers.Count;

            foreach (var item in this.Layers)
            {
                if (item != null)
                {
                    MapLayerProxy myMapLayerProxy = item;

                    if (selectAll)
                    {
                        if (!myMapLayerProxy.IsSelected)
                            this.SelectLayer(myMapLayerProxy);
                    }
                    else
                    {
                        if (myMapLayerProxy.IsSelected)
                            this.ClearSelectedLayer(myMapLayerProxy);
                    }
                }
            }
        }

        /// <summary>
        /// Acts on the selected layers, or on all layers when none are selected. isRolled is true
        /// when at least one structured layer shows its sublayers; then all are collapsed. When
        /// every one is already collapsed, all are expanded. Example: three layers with one
        /// expanded are all collapsed; clicking again expands all three. With no structured layers
        /// nothing changes.
        /// </summary>
        public void RollAllLayers()
        {
            ObservableCollection<MapLayerProxy> myLayers = this.SelectedLayers.Count == 0 ? this.Layers : this.SelectedLayers;

            var myServiceLayers = myLayers.Where(x => x is StructuredLayerProxy);

            //nastavuji stavy systemem primeho zmenseni
            bool isRolled =
                    myServiceLayers.Count(x => !x.ShowSubLayers) < myServiceLayers.Count();
            foreach (var item in myServiceLayers)
            {
                if ((item is StructuredLayerProxy) == true)
                {
                    if (isRolled)
                    {
                        if (item.ShowSubLayers == true)
                            item.ShowSubLayers = false;
                    }
                    else
                    {
                        if (item.ShowSubLayers == false)
                            item.ShowSubLayers = !isRolled;
                    }
                }
            }
        }

        /// <summary>
        /// This follows the same rules as layer selection, across the sublayers of all structured
        /// layers. Without Ctrl, the other layers lose their sublayer selection and are dropped
        /// from LayersWithSelectedSubLayers, and the sender keeps only the target. The before and
        /// after counts come from GetSubLayerCount, so sublayers excluded by an applied filter are
        /// not counted.
        /// </summary>
        private void StructuredLayer_OnSubLayerPreSelect(StructuredLayerProxy sender, SubLayerEventArgs e)
        {
            //ziskam stav pred vyberem
            int mySelCountBefore = GetSubLayerCount(true, false);

            bool mySingleSelection = true;

            if ((Keyboard.Modifiers & ModifierKeys.Control) == 0)
            {
                mySingleSelection = false;
                //pokud neni, musim provest neSelect u vsech jinych sublayeru
                foreach (MapLayerProxy lay in this.Layers)
                {
                    if (lay is StructuredLayerProxy)
                    {
                        StructuredLayerProxy myLayer = (StructuredLayerProxy)lay;
                        if (myLayer == sender)
                        {
                            //ZPETNA VOLA ON_SELECTION, ocekava ne
                            myLayer.ClearSelectedSubLayersExcept(e.TargetSubLayer);
                        }
                        else
                        {
                            myLayer.ClearSelectedSubLayersExcept(null);
                            if (this.LayersWithSelectedSubLayers.Contains(myLayer))
                                this.LayersWithSelectedSubLayers.Remove(myLayer);
                        }
                    }
                }
            }

            if (e.TargetSubLayer.IsSelected == false)
                sender.SetSelectedSublayer(e.TargetSubLayer);
            else
            {
                //ziskam stav po vyberu
                int mySelCountAfter = GetSubLayerCount(true, false);
                //pokud se poradi odlisi 1 x 1, v tom pripade povolim znovu stornovat vyber
                if (mySelCountBefore == 1 || (mySelCountAfter > 1 && mySingleSelection == true)) sender.ClearSelectedSubLayer(e.TargetSubLayer);

            }

            // Runs for every click, whether the target ended up selected or cleared, so the layer
            // list, the flags and the event always reflect the final state.
            AcceptSubLayerSelectionChanged(sender, e.TargetSubLayer);
        }

        private void StructuredLayer_OnSubLayerSelectionChanged(object sender, SubLayerEventArgs e)
        {
            AcceptSubLayerSelectionChanged((StructuredLayerProxy)sender, e.TargetSubLayer);
        }

        /// <summary>
        /// Adds the layer to LayersWithSelectedSubLayers or removes it, depending on whether it
        /// still has selected sublayers, without creating duplicates. It then recomputes the
        /// single-selection flags and raises OnSubLayerSelectionChanged.
        /// </summary>
        private void AcceptSubLayerSelectionChanged(StructuredLayerProxy Layer, SubLayer TargetSubLayer)
        {
            if (Layer.SelectedSubLayers.Count == 0)
            {
                if (this.LayersWithSelectedSubLayers.Contains(Layer))
                    this.LayersWithSelectedSubLayers.Remove(Layer);
            }
            else
            {
                if (!this.LayersWithSelectedSubLayers.Contains(Layer))
                    this.LayersWithSelectedSubLayers.Add(Layer);
            }

            CheckSingleSubLayerSelection();


            if (this.OnSubLayerSelectionChanged != null) this.OnSubLayerSelectionChanged(this, new MapSubLayerEventArgs(Layer, TargetSubLayer));
        }

        /// <summary>
        /// All three flags can be true only when exactly one layer has exactly one selected
        /// sublayer; otherwise all are false. Editability comes from that sublayer, and
        /// queryability from its layer being a StructuredQueryableLayerProxy. Example: one layer
        /// with two selected sublayers sets all three to false.
        /// </summary>
        private void CheckSingleSubLayerSelection()
        {
            bool mySingleSubLayer = false;
            bool myEditableSubLayer = false;
            bool myQueryableLayer = false;
            if (this.LayersWithSelectedSubLayers.Count == 1 &&
                this.LayersWithSelectedSubLayers[0].SelectedSubLayers.Count == 1)
            {
                StructuredLayerProxy layer = this.LayersWithSelectedSubLayers[0];
                mySingleSubLayer = true;
                myEditableSubLayer = layer.SelectedSubLayers[0].IsEditable;
                myQueryableLayer = layer is StructuredQueryableLayerProxy;
            }

            this.SingleSubLayerSelection = mySingleSubLayer;
            this.EditableLayerSelected = myEditableSubLayer;
            this.QueryableLayerSelected = mySingleSubLayer && myQueryableLayer;
        }


        /// <summary>
        /// SelectedOnly limits the count to selected sublayers, and WithinSelectedLayerOnly to
        /// layers that are selected themselves. When a layer has FilterApplied, only its sublayers
        /// with IsFiltered count. Example: a selected, filtered layer with two selected sublayers,
        /// only one of them IsFiltered, gives 1 for true, true; without the filter it gives 2.
        /// </summary>
        public int GetSubLayerCount(bool SelectedOnly, bool WithinSelectedLayerOnly)
        {
            int result = 0;
            foreach (MapLayerProxy l in Layers)
                if (l is ServiceLayerProxy && l is StructuredLayerProxy)
                {
                    StructuredLayerProxy s = (StructuredLayerProxy)l;
                    if ((WithinSelectedLayerOnly && s.IsSelected) || !WithinSelectedLayerOnly)
                        foreach (SubLayer sl in s.SubLayers)
                        {
                            if (sl.IsFiltered || !s.FilterApplied)
                            {
                                if ((SelectedOnly && sl.IsSelected) || !SelectedOnly)
                                    result++;
                            }
                        }
                }
            return result;
        }
        
        /// <summary>
        /// metoda na pripravu edit dialogu pro vlastnosti vyberu
        /// </summary>
        /// <param name="Layer"></param>
        /// <param name="SubLayer"></param>
        public void SubLayerSdeEditPrepare()
        {
            // Raises OnSubLayerEditPrepare only when it has subscribers and exactly one sublayer
            // of one layer is selected; otherwise it does nothing.
            if (OnSubLayerEditPrepare != null)
            {
                StructuredLayerProxy lp = null;
                SubLayer sl = null;

                if(GetSelectedSubLayer(out lp,out sl))
                    OnSubLayerEditPrepare(this, new MapSubLayerEventArgs(lp, sl));
            }
        }

        /// <summary>
        /// Passes a layer's query request on as a map-level MapSubLayerEventArgs that carries the
        /// sending layer and its target sublayer.
        /// </summary>
        private void StructuredLayer_OnSubLayerQueryPrepare(ServiceLayerProxy sender, SubLayerEventArgs e)
        {
            if (OnSubLayerQueryPrepare != null) OnSubLayerQueryPrepare(this, new MapSubLayerEventArgs(sender, e.TargetSubLayer));
        }

        /// <summary>
        /// Both out values start as null. Layer may be set while the method still returns false,
        /// when the only layer with a selection has several selected sublayers.
        /// </summary>
        private bool GetSelectedSubLayer(out StructuredLayerProxy Layer,out SubLayer SubLayer)
        {
            Layer = null;
            SubLayer = null;

            bool myResult = false;

            if (this.LayersWithSelectedSubLayers.Count == 1)
            {
                Layer = this.LayersWithSelectedSubLayers[0];
                if (Layer.SelectedSubLayers.Count == 1)
                {
                    SubLayer = Layer.SelectedSubLayers[0];
                    myResult = true;
                }
            }

            return myResult;
        }

        /// <summary>
        /// The scope is the selected layers if there are any, otherwise all layers. If any counted
        /// sublayer in scope is unselected, every structured layer in scope selects all its
        /// sublayers; only when all are already selected are they cleared. The counts honour
        /// applied filters as GetSubLayerCount does.
        /// </summary>
        public void SelectAllSubLayers()
        {
            bool isWithingSelectedLayer = (this.SelectedLayers.Count > 0);
            int mySubLayersCount = GetSubLayerCount(false, isWithingSelectedLayer);
            int mySelSubLayersCount = GetSubLayerCount(true, isWithingSelectedLayer);

            IList<MapLayerProxy> myLayers = this.Layers;

            if (isWithingSelectedLayer)
                myLayers = this.SelectedLayers;

            bool mySelectAll = (mySubLayersCount != mySelSubLayersCount);
            foreach (MapLayerProxy l in myLayers)
            {
                if (l is StructuredLayerProxy)
                {
                    StructuredLayerProxy sl = (StructuredLayerProxy)l;
                    if (mySelectAll)
                    {
                        sl.SelectAllSubLayers(false);
                    }
                    else
                    {
                        sl.ClearSelectedSubLayersExcept(null);
                        if (this.LayersWithSelectedSubLayers.Contains(sl))
                            this.LayersWithSelectedSubLayers.Remove(sl);

                    }
                }
            }
        }


        void StructuredLayer_OnSubLayerVisibilityChanged(object sender, SubLayerEventArgs e)
        {
            UpdateCopyright();
        }

        void Layer_OnLayerVisibilityChanged(MapLayerProxy sender, EventArgs e)
        {
            UpdateCopyright();
        }

        private void UpdateCopyright()
        {
            List<string> myFinalAttributions = new List<string>();
            
            foreach (MapLayerProxy l in this.Layers)
            {
                if (l is StructuredLayerProxy && l.Visibility)
                {
                    StructuredLayerProxy sl = (StructuredLayerProxy)l;
                    List<string> myAttributions = new List<string>();
                    int myWithoutAttributions = 0;
                    foreach (SubLayer s in sl.SubLayers)
                        if (s.IsVisible)
                        {
                            if (s.Copyright != null && s.Copyright.Values.Count > 0)
                                myAttributions.AddRange(s.Copyright.Values);
                            else
                                myWithoutAttributions++;
                        }
                            
                    myFinalAttributions.AddRange(myAttributions);
                    if (myWithoutAttributions > 0 && l.Copyright != null)
                        myFinalAttributions.AddRange(l.Copyright.Values);
                }
                else
                    if (l.Visibility && l.Copyright != null)
                        myFinalAttributions.AddRange(l.Copyright.Values);
            }

            myFinalAttributions.Sort();

            if (myFinalAttributions.Count > 0)
            {
                // Duplicates are removed after formatting, so entries that differ only in
                // surrounding spaces or a missing © merge into one.
                var myDistinct = myFinalAttributions.Select(x => x.Contains("©") ? x.Trim() : string.Format("© {0}", x.Trim()));
                this.Copyright = string.Join(", ", myDistinct.Distinct());
            }
            else
                this.Copyright = null;
        }

        private GraphicsLayer _GLInfo;
        private GraphicsLayer _GLQuery;
        /// <summary>
        /// SetGraphicLayer fills this from the built-in Query layer; the setter raises no change
        /// notification.
        /// </summary>
        public GraphicsLayer GLQuery
        {
            get { return _GLQuery; }
            set { _GLQuery = value; }
        }

        #region Drawing Events, properties, constructors
        /// <summary>
        /// The setter is private, so the mode changes only through SetMode, ResetCurrentMode and
        /// UpdateCurrentMode.
        /// </summary>
        public MapProxyModeEnum Mode
        {
            get
            {
                return _Mode;
            }
            private set
            {
                _Mode = value;
                NotifyPropertyChanged("Mode");
            }
        }
        private MapProxyModeEnum _Mode = MapProxyModeEnum.Default;
#endregion

        /// <summary>
        /// Forwards to MapDrawProxy, which exists only after Map has been assigned.
        /// </summary>
        public MapDrawMode[] CurrentDrawMode
        {
            get
            {
                return this.MapDrawProxy.CurrentMapDrawMode;
            }
            set
            {
                this.MapDrawProxy.CurrentMapDrawMode = value;
            }
        }

        /// <summary>
        /// ToolBoxEvent compares this with Mode to detect a second activation of the same tool.
        /// </summary>
        private MapProxyModeEnum _PreviousMode = MapProxyModeEnum.Default;

        public ICommand ToolBoxCMDCommand { get; set; }
        /// <summary>
        /// Param is matched by its ToString text; any other text leaves the mode unchanged.
        /// </summary>
        private void ToolBoxCMD(object Param)
        {
            switch (Param.ToString())
            {
                case "ZoomIn": SetMode(MapProxyModeEnum.ZoomIn); break;
                case "ZoomOut": SetMode(MapProxyModeEnum.ZoomOut); break;
                case "Pan": SetMode(MapProxyModeEnum.Pan); break;
            }
        }
        private bool ToolBoxCMDCanExecute(object Param)
        {
            return true;
        }

        public RelayCommand ToolBoxEventCommand { get; set; }
        /// <summary>
        /// Resets to Default when _PreviousMode equals the current Mode, then records the current
        /// Mode. After SetMode, UpdateCurrentMode has already made _PreviousMode equal to the new
        /// Mode, so a ToolBoxEvent that follows it finds the two equal and resets.
        /// </summary>
        private void ToolBoxEvent()
        {
            if (_PreviousMode == this.Mode)
            {
                this.ResetCurrentMode();
            }
            _PreviousMode = this.Mode;
        }

        public event EventHandler<DragEventArgs> Drop;
        public RelayCommand<DragEventArgs> MapProxyDropCommand { get; set; }
        private void MapProxyDrop(DragEventArgs Param)
        {
            if (this.Drop != null) this.Drop(this, Param);
        }
        private bool MapProxyDropCanExecute(object Param)
        {
            return true;
        }
        /// <summary>
        /// Mode is set here and written again by UpdateCurrentMode inside RefreshCurrentMode, so
        /// PropertyChanged for Mode is raised twice and _PreviousMode ends up equal to the new
        /// mode.
        /// </summary>
        internal void SetMode(MapProxyModeEnum Mode)
        {
            this.Mode = Mode;
            RefreshCurrentMode();
        }

        /// <summary>
        /// ZoomIn and ZoomOut both draw rectangles and differ only in MapDraw_DrawComplete; Pan
        /// turns drawing off; Default resets. For Default, ResetCurrentMode has already set Mode to
        /// Default, and the final UpdateCurrentMode repeats it.
        /// </summary>
        private void RefreshCurrentMode()
        {
            switch (this.Mode)
            {
                case MapProxyModeEnum.ZoomIn: 
                    UpdateMapDrawMode(true, ESRI.ArcGIS.Client.DrawMode.Rectangle);
                    break;
                case MapProxyModeEnum.ZoomOut:
                    UpdateMapDrawMode(true, ESRI.ArcGIS.Client.DrawMode.Rectangle);
                    break;
                case MapProxyModeEnum.Pan:
                    UpdateMapDrawMode(false, ESRI.ArcGIS.Client.DrawMode.None);
                    break;
                case MapProxyModeEnum.Default:
                    ResetCurrentMode();
                    break;
            }
            UpdateCurrentMode(this.Mode);
        }

        /// <summary>
        /// MapDrawProxy is null until Map has been assigned, so the draw reset is skipped before
        /// then.
        /// </summary>
        internal void ResetCurrentMode()
        {
            UpdateCurrentMode(MapProxyModeEnum.Default);

            if (this.MapDrawProxy != null)
                this.MapDrawProxy.ResetMode();
        }

        private void UpdateCurrentMode(MapProxyModeEnum Mode)
        {
            this._PreviousMode = this.Mode;
            this.Mode = Mode;
        }

        /// <summary>
        /// With drawing on, MapDraw_DrawComplete is passed as the completion callback along with
        /// the default tool symbols; with drawing off, only the mode is passed.
        /// </summary>
        private void UpdateMapDrawMode(bool EnableDraw, ESRI.ArcGIS.Client.DrawMode DrawMode)
        {
            if (EnableDraw)
            {
                this.MapDrawProxy.SetMode(
                    DrawMode,
                    MapDraw_DrawComplete);
                this.MapDrawProxy.SetSymbols(MapToolsSymbols.DefaultLineSymbol, MapToolsSymbols.DefaultFillSymbol);
            }
            else
            {
                this.MapDrawProxy.SetMode(DrawMode, null);
            }
        }

        /// <summary>
        /// A rectangle with zero width or height, as from a click without a drag, is ignored.
        /// ZoomIn zooms to the rectangle. ZoomOut asks the extent manager for a wider extent based
        /// on the rectangle and skips the zoom when it gets null. Other modes ignore the drawing.
        /// </summary>
        void MapDraw_DrawComplete(ESRI.ArcGIS.Client.DrawEventArgs e)
        {
            switch (Mode)
            {
                case MapProxyModeEnum.ZoomIn:
                    Geometry myGeometry = e.Geometry;
                    if (myGeometry.Extent.Width == 0 || myGeometry.Extent.Height == 0)
                        return;

                    Map.ZoomTo(myGeometry.Extent);
                    break;

                case MapProxyModeEnum.ZoomOut:
                    Geometry myOutGeometry = e.Geometry;
                    if (myOutGeometry.Extent.Width == 0 || myOutGeometry.Extent.Height == 0)
                        return;

                    Envelope myNewEnv = MapExtentManager.GetZoomOutExtent(myOutGeometry.Extent);
                    if (myNewEnv != null)
                        Map.ZoomTo(myNewEnv);
                    break;
            }
        }

        /// <summary>
        /// Replaces the modes with a one-element array whose only entry holds the element type's
        /// default value.
        /// </summary>
        internal void ResetMapDrawMode()
        {
            this.MapDrawProxy.CurrentMapDrawMode = new MapDrawMode[1];
        }

        /// <summary>
        /// Passes the caller's array to MapDrawProxy as it is, without copying it.
        /// </summary>
        internal void SetMapDrawMode(MapDrawMode[] Mode)
        { 
            this.MapDrawProxy.CurrentMapDrawMode = Mode;
        }
    }
#endregion
}
