/*
 * Coordinates map queries behind a WPF view model. Toolbox commands pick an identify mode, which
 * configures an ArcGIS Draw tool on the active map. A finished drawing in Info or InfoR mode
 * starts a spatial intersect query over the map's queryable layers. Attribute queries arrive from
 * a query builder and object-ID queries from query output feedback. All three kinds build a
 * MapQueryUnit, add layers, execute it and relay results through typed start and completed events;
 * spatial and attribute outputs first pass through the optional modificator on QueryOutputAdapter.
 * Until SetMapManager is called there is no current map, and the Draw tool is rebuilt on each
 * active-map change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.Map.Query;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.Query.AttributeQuery;
using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Kernel.Query
{
    public class QueryManager : ViewModelBase
    {

        /// <summary>
        /// Raised after a spatial or attribute query is started, including a spatial request that
        /// found no layers; OID queries do not raise it.
        /// </summary>
        public event QueryManagerEventHandler OnQueryStart;

        /// <summary>
        /// Raised after spatial and attribute completions, always with a null output; listeners
        /// that need the results subscribe to the specific completed event.
        /// </summary>
        public event QueryManagerEventHandler OnQueryCompleted;

        /// <summary>
        /// Raised only when the spatial query unit has not already completed inside Execute.
        /// </summary>
        public event QueryManagerEventHandler OnSpatialQueryStart;

        public event QueryManagerEventHandler OnSpatialQueryCompleted;

        public event QueryManagerEventHandler OnOIDQueryStart;

        public event QueryManagerEventHandler OnOIDQueryCompleted;

        public event QueryManagerEventHandler OnAttributeQueryStart;

        public event QueryManagerEventHandler OnAttributeQueryCompleted;   

        #region Props
        public bool ShowQueryOutputViewOnStart { get; set; }
                  
        private MapManager _TargetMapManager;
        /// <summary>
        /// Null until SetMapManager has supplied a manager; after that it follows the manager's
        /// active map, so it can differ between calls.
        /// </summary>
        private MapProxy CurrentMap
        {
            get
            {
                if (_TargetMapManager != null)
                {
                    return _TargetMapManager.ActiveMap;
                }
                return null;
            }
        }
        public QueryOutputAdapter QueryOutputAdapter { get; private set; }

        private QueryManagerModeEnum _Mode;
        /// <summary>
        /// The setter raises change notification for binding and is assigned only from within this
        /// class.
        /// </summary>
        public QueryManagerModeEnum Mode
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

        public ICommand ToolBoxCMDCommand { get; set; }
        /// <summary>
        /// Maps the command parameter's string form to an action: "Info" and "InfoR" switch to
        /// point or rectangle identify mode, and "InfoG" queries with the currently selected
        /// graphics; any other value is ignored.
        /// </summary>
        private void ToolBoxCMD(object Param)
        {
            switch (Param.ToString())
            {
                case "Info":
                    SetMode(QueryManagerModeEnum.Info);
                    break;
                case "InfoR":
                    SetMode(QueryManagerModeEnum.InfoR);
                    break;
                case "InfoG":
                    SpatialQueryStart();                    
                    break;
            }
        }
        private Boolean ToolBoxCMDCanExecute(object Param)
        {
            return true;
        }


        public RelayCommand ToolBoxEventCommand { get; set; }
        /// <summary>
        /// Mode recorded by the last UpdateCurrentMode or ToolBoxEvent; ToolBoxEvent compares it
        /// with Mode to detect a repeat on the same mode.
        /// </summary>
        private QueryManagerModeEnum _PreviousMode;
        /// <summary>
        /// Acts as a toggle: if the mode has not changed since it was last recorded, it is reset to
        /// Default with drawing disabled. Because SetMode leaves _PreviousMode equal to Mode, the
        /// first event after SetMode(Info) resets to Default and records Default.
        /// </summary>
        private void ToolBoxEvent()
        {
            if (_PreviousMode == Mode)
            {
                ResetCurrentMode();
            }
            _PreviousMode = Mode;
        }
        #endregion

        /// <summary>
        /// No map manager is set here, so no Draw tool exists until SetMapManager is called and the
        /// active map changes.
        /// </summary>
        public QueryManager()
        {
            ToolBoxCMDCommand = new GeneralCommand(ToolBoxCMD, ToolBoxCMDCanExecute);
            ToolBoxEventCommand = new RelayCommand(ToolBoxEvent);
            this.QueryOutputAdapter = new QueryOutputAdapter();
            this.ShowQueryOutputViewOnStart = true;
        }

        #region Mode

        /// <summary>
        /// Stores the mode first so that RefreshCurrentMode reads the new value when it reapplies
        /// the draw settings.
        /// </summary>
        internal void SetMode(QueryManagerModeEnum Mode)
        {
            this.Mode = Mode;
            RefreshCurrentMode();
        }
        /// <summary>
        /// Info enables point drawing, InfoR enables extent drawing and Default disables drawing;
        /// other enum values leave the Draw tool untouched. It ends by recording the mode, so
        /// _PreviousMode equals Mode afterwards.
        /// </summary>
        private void RefreshCurrentMode()
        {
            switch (Mode)
            {
                case QueryManagerModeEnum.Default:
                    ResetCurrentMode();
                    break;
                case QueryManagerModeEnum.Info:
                    UpdateMapDrawMode(true, DrawMode.Point);
                    break;
                case QueryManagerModeEnum.InfoR:
                    UpdateMapDrawMode(true, DrawMode.Extent);
                    break;
            }
            UpdateCurrentMode(Mode);
        }
        private void ResetCurrentMode()
        {
            UpdateCurrentMode(QueryManagerModeEnum.Default);
            UpdateMapDrawMode(false, DrawMode.None);
        }
        /// <summary>
        /// Copies the outgoing mode to _PreviousMode before replacing it; when called with the
        /// current mode, both end up equal.
        /// </summary>
        private void UpdateCurrentMode(QueryManagerModeEnum Mode)
        {
            _PreviousMode = this.Mode;
            this.Mode = Mode;
        }

        #endregion//Mode

        #region MapDraw

        /// <summary>
        /// Draw tool bound to the active map's control; SetMapDraw replaces it on each active-map
        /// change, and it is null when there is no map.
        /// </summary>
        private ESRI.ArcGIS.Client.Draw _MapDraw;
        /// <summary>
        /// The old tool is disabled and its DrawComplete handler removed before it is dropped, so
        /// the previous map can no longer start queries. The new tool then gets the current mode
        /// through RefreshCurrentMode, which keeps drawing in step with Mode across map switches.
        /// </summary>
        private void SetMapDraw()
        {
            if (_MapDraw != null)
            {
                _MapDraw.IsEnabled = false;
                _MapDraw.DrawComplete -= new EventHandler<DrawEventArgs>(MapDraw_DrawComplete);
            }
            _MapDraw = null;
            if (CurrentMap != null)
            {
                _MapDraw = new Draw(CurrentMap.Map);
                _MapDraw.DrawComplete += new EventHandler<DrawEventArgs>(MapDraw_DrawComplete);
                _MapDraw.FillSymbol = MapQuerySymbols.DefaultFillSymbol;
                _MapDraw.LineSymbol = MapQuerySymbols.DefaultLineSymbol;
            }
            RefreshCurrentMode();
        }


        private void UpdateMapDrawMode(bool EnableDraw, DrawMode DrawMode)
        {
            EnableMapDraw(EnableDraw);
            MapDrawSetMode(DrawMode);
        }

        /// <summary>
        /// The requested state is applied only when the current map contains a theme layer;
        /// otherwise the tool is disabled even if Enable is true. For example, Info mode on a map
        /// without theme layers gives no drawing.
        /// </summary>
        private void EnableMapDraw(bool Enable)
        {
            bool enable = false;
            if (CurrentMap != null)
            {
                if (CurrentMap.MapContainsThemeLayer())
                {
                    enable = Enable;
                }
            }
            if (_MapDraw != null)
            {
                _MapDraw.IsEnabled = enable;
            }
        }

        /// <summary>
        /// Delegates the DrawMode setup to a new MapDrawModeHandler on each call.
        /// </summary>
        private void MapDrawSetMode(DrawMode Mode)
        {
            if (_MapDraw != null)
            {
                MapDrawModeHandler MapDrawModeHandler = new MapDrawModeHandler(_MapDraw);
                MapDrawModeHandler.SetMapDrawMode(Mode);
            }
        }

        /// <summary>
        /// Only Info and InfoR turn a drawn shape into a spatial query; in other modes the drawing
        /// is ignored. An extent drawn in InfoR is an Envelope and is converted with
        /// ToValidGeometry before querying, while a point from Info passes through unchanged.
        /// </summary>
        private void MapDraw_DrawComplete(object sender, DrawEventArgs e)
        {
            if (CurrentMap != null)
            {
                Geometry Geometry = e.Geometry;
                switch (Mode)
                {
                    case QueryManagerModeEnum.Info:
                    case QueryManagerModeEnum.InfoR:
                        if (Geometry is Envelope)
                        {
                            Envelope Envelope = Geometry as Envelope;
                            Geometry = Envelope.ToValidGeometry();
                        }
                        SpatialQueryStart(CurrentMap, new List<Geometry>() { Geometry });
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion//MapDraw

        #region Query

        #region SpatialQuery

        /// <summary>
        /// Uses the selected graphics' geometries as the query shapes; with no map or no selection,
        /// nothing happens and no events are raised.
        /// </summary>
        private void SpatialQueryStart()
        {
            if (CurrentMap != null)
            {
                if (CurrentMap.GraphicsManager.SelectedGraphics.Count() > 0)
                {
                    SpatialQueryStart(CurrentMap, CurrentMap.GraphicsManager.SelectedGraphics.Select(x => { return x.Geometry; }).ToList());
                }
            }
        }

        /// <summary>
        /// Intersects the geometries with every layer the map offers for query, without returning
        /// geometry, and skips layers that do not implement IQueryableLayerProxy.
        /// OnSpatialQueryStart fires only when Execute has not already completed the unit. With no
        /// query layers, completion is reported at once with an error message, so the completed
        /// events fire before OnQueryStart.
        /// </summary>
        public void SpatialQueryStart(MapProxy Map, List<Geometry> Geometries)
        {
            IEnumerable<MapLayerProxy> QueryLayers = Map.GetLayersForQuery();
            if (QueryLayers.Count() > 0)
            {
                QueryParams QueryParams = new SpatialQueryParams(Map.CurrentScale)
                {
                    GeometryList = Geometries,
                    Relationship = ESRI.ArcGIS.Client.Tasks.SpatialRelationship.esriSpatialRelIntersects,
                    ReturnGeometry = false
                };
                MapQueryUnit MapQueryUnit = new MapQueryUnit(QueryParams, SpatialQueryCompleted, null);
                foreach (MapLayerProxy MapLayerProxy in QueryLayers.Where(x => x is IQueryableLayerProxy))
                {
                    MapQueryUnit.AddLayer((IQueryableLayerProxy)MapLayerProxy);
                }
                MapQueryUnit.Execute();
                if ((!MapQueryUnit.Completed) && (OnSpatialQueryStart != null))
                {
                    OnSpatialQueryStart(this, new QueryManagerEventArgs());
                }
            }
            else
            {
                SpatialQueryCompleted(new MapQueryOutput(null, null) { ErrMessage = "Nejsou vybrány vrstvy..." });
            }
            if (OnQueryStart != null)
            {
                OnQueryStart(this, new QueryManagerEventArgs());
            }
        }

        /// <summary>
        /// Runs the modificator on the output before passing it to listeners; OnQueryCompleted
        /// carries no output.
        /// </summary>
        private void SpatialQueryCompleted(MapQueryOutput Output)
        {
            ModifyOutput(Output);
            if (OnSpatialQueryCompleted != null)
            {
                OnSpatialQueryCompleted(this, new QueryManagerQueryEventArgs(Output));
            }
            if (OnQueryCompleted != null)
            {
                OnQueryCompleted(this, new QueryManagerQueryEventArgs(null));
            }
        }

        #endregion//SpatialQuery

        #region QueryOutputAdapter

        /// <summary>
        /// The cast requires the feedback args to be QueryOutputFeedbackArgs; any other EventArgs
        /// type throws InvalidCastException.
        /// </summary>
        public void QueryOutputAdapter_OnFeedback(QueryOutputDataAdapter sender, EventArgs e)
        {
            OIDQueryStart((QueryOutputFeedbackArgs)e);
        }

        #endregion//QueryOutputAdapter

        #region OIDQuery

        /// <summary>
        /// Looks up the listed features by the given field and returns geometry. A structured layer
        /// is limited to the feedback's sublayer ID, and other layers are added whole. The args'
        /// CompletedCallback goes into the unit alongside OIDQueryCompleted. Unlike spatial and
        /// attribute queries, no OnQueryStart is raised and the output is not modified.
        /// </summary>
        private void OIDQueryStart(QueryOutputFeedbackArgs Args)
        {
            OIDQueryParams OIDQueryParams = new OIDQueryParams()
            {
                FieldName = Args.FieldName,
                Features = Args.Features,
                ReturnGeometry = true
            };
            MapQueryUnit MapQueryUnit = new MapQueryUnit(OIDQueryParams, OIDQueryCompleted, Args.CompletedCallback);
            if (Args.Layer is StructuredQueryableLayerProxy)
            {
                StructuredQueryableLayerProxy Layer = (StructuredQueryableLayerProxy)Args.Layer;
                MapQueryUnit.AddLayer(Layer, new[] { Args.SubLayer.ID });
            }
            else
            {
                MapQueryUnit.AddLayer(Args.Layer);
            }
            MapQueryUnit.Execute();
            if (OnOIDQueryStart != null)
            {
                OnOIDQueryStart(this, new QueryManagerEventArgs());
            }
        }

        /// <summary>
        /// Raises only OnOIDQueryCompleted; OnQueryCompleted is not raised for OID queries.
        /// </summary>
        private void OIDQueryCompleted(MapQueryOutput Output)
        {
            if (OnOIDQueryCompleted != null)
            {
                OnOIDQueryCompleted(this, new QueryManagerQueryEventArgs(Output));
            }
        }

        #endregion//OIDQuery

        #region AttributeQuery

        /// <summary>
        /// When the layer or sublayer named in the definition cannot be resolved, completion is
        /// reported with a null output, so listeners and the modificator receive null.
        /// </summary>
        public void AttributeQueryBuilder_OnQueryCreated(AttributeQueryBuilder sender, AttributeQueryBuilderEventArgs e)
        {
            IQueryableLayerProxy Layer = null;
            SubLayer SubLayer = null;
            if (AssignProps(e.Map, e.QueryDefintion.LayerUrl, e.QueryDefintion.LayerName, e.QueryDefintion.SubLayerName, out Layer, out SubLayer))
            {
                AttributeQueryStart(Layer, SubLayer, e.QueryDefintion.WhereClause);
            }
            else
            {
                AttributeQueryCompleted(null);
            }
        }

        /// <summary>
        /// Returns true only when a sublayer was resolved: by name through FindSubLayer for a
        /// structured layer, or through the single SubLayer of a simple layer. Other layer types
        /// and unknown names give false. A structured layer with an unknown sublayer name still
        /// sets TargetLayer but returns false.
        /// </summary>
        private bool AssignProps(MapProxy Map, string LayerUrl, string LayerName, string SubLayerName, out IQueryableLayerProxy TargetLayer, out SubLayer TargetSubLayer)
        {
            bool result = false;
            TargetLayer = null;
            TargetSubLayer = null;
            MapLayerProxy Layer = Map.FindLayer(LayerUrl, LayerName);
            if (Layer != null)
            {
                if (Layer is StructuredQueryableLayerProxy)
                {
                    StructuredQueryableLayerProxy StructuredQueryableLayer = (StructuredQueryableLayerProxy)Layer;
                    TargetLayer = StructuredQueryableLayer;
                    TargetSubLayer = StructuredQueryableLayer.FindSubLayer(SubLayerName);
                }
                else if (Layer is SimpleQueryableLayerProxy)
                {
                    SimpleQueryableLayerProxy SimpleQueryableLayerProxy = (SimpleQueryableLayerProxy)Layer;
                    TargetLayer = SimpleQueryableLayerProxy;
                    TargetSubLayer = SimpleQueryableLayerProxy.SubLayer;
                }
                if (TargetSubLayer != null)
                {
                    result = true;
                }
            }
            return result;
        }


        /// <summary>
        /// Defaults ReturnGeometry to false.
        /// </summary>
        public void AttributeQueryStart(IQueryableLayerProxy Layer, SubLayer SubLayer, string WhereClause)
        {
            AttributeQueryStart(Layer, SubLayer, WhereClause, false);
        }


        /// <summary>
        /// Structured layers are restricted to the given sublayer's ID, so SubLayer is dereferenced
        /// for them; other layers are added whole. Both start events fire after Execute, whether or
        /// not it completed the unit.
        /// </summary>
        public void AttributeQueryStart(IQueryableLayerProxy Layer, SubLayer SubLayer, string WhereClause, bool ReturnGeometry)
        {
            AttributeQueryParams AttributeQueryParams = new AttributeQueryParams()
            {
                WhereClause = WhereClause,
                ReturnGeometry = ReturnGeometry
            };
            MapQueryUnit MapQueryUnit = new MapQueryUnit(AttributeQueryParams, AttributeQueryCompleted, null);
            if (Layer is StructuredQueryableLayerProxy)
            {
                MapQueryUnit.AddLayer((StructuredQueryableLayerProxy)Layer, new[] { SubLayer.ID });
            }
            else
            {
                MapQueryUnit.AddLayer(Layer);
            }
            MapQueryUnit.Execute();
            if (OnAttributeQueryStart != null)
            {
                OnAttributeQueryStart(this, new QueryManagerEventArgs());
            }
            if (OnQueryStart != null)
            {
                OnQueryStart(this, new QueryManagerEventArgs());
            }
        }

        /// <summary>
        /// Same order as spatial completion: modify the output, raise the specific event with it,
        /// then raise OnQueryCompleted with null.
        /// </summary>
        private void AttributeQueryCompleted(MapQueryOutput Output)
        {
            ModifyOutput(Output);
            if (OnAttributeQueryCompleted != null)
            {
                OnAttributeQueryCompleted(this, new QueryManagerQueryEventArgs(Output));
            }
            if (OnQueryCompleted != null)
            {
                OnQueryCompleted(this, new QueryManagerQueryEventArgs(null));
            }
        }

        #endregion//AttributeQuery

        /// <summary>
        /// Hands the output to the adapter's modificator, if one is set, before any completed event
        /// sees it.
        /// </summary>
        private void ModifyOutput(MapQueryOutput Output)
        {
            if (this.QueryOutputAdapter.Modificator != null)
            {
                this.QueryOutputAdapter.Modificator.ModifyOutput(Output);
            }
        }

        #endregion//Query

        #region Events

        /// <summary>
        /// Moves the active-map subscription from the previous manager to the new one. The Draw
        /// tool is not rebuilt here; that waits for the next active-map change.
        /// </summary>
        public void SetMapManager(MapManager MapManager)
        {
            if (_TargetMapManager != null)
            {
                _TargetMapManager.OnActiveMapChanged -= new EventHandler<MapManagerMapChangedEventArgs>(MapManager_OnActiveMapChanged);
            }
            _TargetMapManager = MapManager;
            _TargetMapManager.OnActiveMapChanged += new EventHandler<MapManagerMapChangedEventArgs>(MapManager_OnActiveMapChanged);
        }

        /// <summary>
        /// Rebuilds the Draw tool for the new active map and reapplies the current mode.
        /// </summary>
        private void MapManager_OnActiveMapChanged(object sender, MapManagerEventArgs e)
        {
            SetMapDraw();
        }

        #endregion//Events
    }

    public class QueryManagerEventArgs : EventArgs
    {
    }

    public class QueryManagerQueryEventArgs : QueryManagerEventArgs
    {
        /// <summary>
        /// Null for OnQueryCompleted, and for attribute completion when the layer could not be
        /// resolved.
        /// </summary>
        public MapQueryOutput MapQueryOutput { get; set; }
        public QueryManagerQueryEventArgs(MapQueryOutput Output)
        {
            this.MapQueryOutput = Output;
        }
    }
}
