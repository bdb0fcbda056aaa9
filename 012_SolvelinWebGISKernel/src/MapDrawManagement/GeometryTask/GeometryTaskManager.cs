/*
 * Drives the map's geometry editing tools. Toolbox commands either run an operation at once or
 * switch to a drawing mode, and the shape the user then draws becomes a buffer-distance measure, a
 * cut, a cut at a point, an area generalization or a target selection. Each operation is wrapped
 * in a BasicUnit and run through ExecuteUnit, which lets one unit run at a time by way of IsBusy.
 * Completion or failure comes back through CurrentState, a message box and the public events.
 * SetMapManager has to be called first, because the map manager supplies the active map and, on
 * each active-map change, the draw proxy whose DrawComplete callback feeds MapDraw_DrawComplete.
 * Target graphics live both in the TargetGraphics list and as green overlay copies in the map's
 * graphics layer, each copy tagged with an attribute that links it to its source, and the map
 * manager's unselect events keep the two in step.
 */
#region Using ...
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Solvelin.WPFTools.Commands;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;
using Solvelin.WebGIS.Kernel.GService.Result;
using Solvelin.WebGIS.Kernel.MapDrawManagement.GeometryTask.Unit;
using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.WebGIS.Kernel.General;
using ESRI.ArcGIS.Client.Symbols;
#endregion

namespace Solvelin.WebGIS.Kernel.MapDrawManagement.GeometryTask
{
    public class GeometryTaskManager:
        Solvelin.WPFTools.ViewModelBase
    {
        #region Events ...

        /// <summary>
        /// Raised after a unit completes and carries its TaskResult; IsBusy and CurrentState are
        /// already updated when it fires.
        /// </summary>
        public event EventHandler<BasicTaskEventArgs> OnTaskCompleted;
        /// <summary>
        /// Raised after a unit fails and also when a drawn rectangle exceeds a size limit; the
        /// modal message box is shown first, so handlers run only after the user dismisses it.
        /// </summary>
        public event EventHandler<BasicTaskFailedEventArgs> OnTaskFailed;
        /// <summary>
        /// Raised on every topology check made while a map is active, even when no errors were
        /// found; the error points travel in Geometries.
        /// </summary>
        public event EventHandler<GeometryTaskManagerTopologyErrorsEventArgs> NotifyTopologyErrorsFound;

        #endregion

        #region Properties ...
        /// <summary>
        /// Attribute key that marks overlay highlight copies in the map's graphics layer; on each
        /// copy its value is the source graphic, which is how a single copy is found again.
        /// </summary>
        private string _TargetGraphicID = "GeomTaskManagerTmpGraphic";
        private GeometryTaskModeEnum _Mode;
        /// <summary>
        /// Mode before the last change; UpdateCurrentMode and ToolBoxEvent write it, and
        /// ToolBoxEvent compares it with Mode to switch a tool off.
        /// </summary>
        private GeometryTaskModeEnum _PreviousMode;
        private bool _RemoveBufferSources;
        private bool _SnappingEnabled;
        private bool _SnapEdgesOnly;
        private bool _UnionResults;
        private bool _ResultsAsPolyline;
        private string _CurrentState;
        private bool _IsBusy;
        /// <summary>
        /// Vertex counter that exists only between StartLineDrawing and StopLineDrawing; while it
        /// is null, MapDraw_VertexAdded does nothing.
        /// </summary>
        private DummyGeometry _DummyGeometry;
        /// <summary>
        /// Null until SetMapManager has been called and while the manager has no active map; nearly
        /// every operation checks it and quietly does nothing when it is null.
        /// </summary>
        private Solvelin.WebGIS.Kernel.Map.MapProxy CurrentMap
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

        /// <summary>
        /// Setting this directly changes only the value; SetMode is what also reconfigures the draw
        /// proxy.
        /// </summary>
        internal GeometryTaskModeEnum Mode
        {
            get { return _Mode; }
            set { _Mode = value; NotifyPropertyChanged("Mode"); }
        }
        public double BufferDistance
        {
            get { return _BufferDistance; }
            set { _BufferDistance = value; NotifyPropertyChanged("BufferDistance"); }
        }
        /// <summary>
        /// When true, a distance measured in BufferDef mode goes through Math.Round, which rounds
        /// halves to even (2.5 becomes 2, 3.5 becomes 4).
        /// </summary>
        public bool RoundBufferDistance
        {
            get { return _RoundBufferDistance; }
            set { _RoundBufferDistance = value; NotifyPropertyChanged("RoundBufferDistance"); }
        }
        public bool RemoveBufferSources
        {
            get { return _RemoveBufferSources; }
            set { _RemoveBufferSources = value; NotifyPropertyChanged("RemoveBufferSources"); }
        }
        public bool SnappingEnabled
        {
            get { return _SnappingEnabled; }
            // Pushes the flag to the active map's snap cursor right away; it is pushed again on
            // every active-map change.
            set { _SnappingEnabled = value; NotifyPropertyChanged("SnappingEnabled"); AcceptSnappingEnabled(); }
        }
        public double SnapDistance
        {
            get { return _SnapDistance; }
            // Every value is stored, but only positive ones are sent to the map's snap cursor
            // size.
            set { _SnapDistance = value; NotifyPropertyChanged("SnapDistance"); AcceptSnapDistanceChanged(); }
        }
        public bool SnapEdgesOnly
        {
            get { return _SnapEdgesOnly; }
            set { _SnapEdgesOnly = value; NotifyPropertyChanged("SnapEdgesOnly"); }
        }
        /// <summary>
        /// Largest width and largest height allowed for a Generalize rectangle; each side is
        /// compared on its own, not the area.
        /// </summary>
        public double GeneralizeAreaMaxSize
        {
            get { return _GeneralizeAreaMaxSize; }
            set { _GeneralizeAreaMaxSize = value; NotifyPropertyChanged("GeneralizeAreaMaxSize"); }
        }
        public double CutAtPointMaxSize
        {
            get { return _CutAtPointMaxSize; }
            set { _CutAtPointMaxSize = value; NotifyPropertyChanged("CutAtPointMaxSize"); }
        }
        public bool UnionResults
        {
            get { return _UnionResults; }
            set { _UnionResults = value; NotifyPropertyChanged("UnionResults"); }
        }
        public bool ResultsAsPolyline
        {
            get { return _ResultsAsPolyline; }
            set { _ResultsAsPolyline = value; NotifyPropertyChanged("ResultsAsPolyline"); }
        }
        public string CurrentState
        {
            get { return _CurrentState; }
            set { _CurrentState = value; NotifyPropertyChanged("CurrentState"); }
        }
        public bool IsBusy
        {
            get { return _IsBusy; }
            set { _IsBusy = value; NotifyPropertyChanged("IsBusy"); }
        }
        /// <summary>
        /// ClearTargetGraphics replaces this list with a new one instead of emptying it, so a
        /// reference taken earlier keeps the old items.
        /// </summary>
        internal List<Graphic> TargetGraphics
        {
            get { return _TargetGraphics; }
            set { _TargetGraphics = value; }
        }
        #endregion

        #region ViewModel ...

        public ICommand ToolBoxCMDCommand { get; set; }
        /// <summary>
        /// Maps the parameter's text to an action: Buffer, Cut, SinglePartToMultiPart and
        /// MultiPartToSinglePart run at once on the current map, while the mode names only arm
        /// drawing and wait for the user's shape. Unknown names fall through the switch and do
        /// nothing.
        /// </summary>
        private void ToolBoxCMD(object Param)
        {
            switch (Param.ToString())
            {
                case "Buffer":
                    PerformBuffer();
                    break;
                case "CutAtPoint":
                    SetMode(GeometryTaskModeEnum.CutAtPoint);
                    break;
                case "CutQuick":
                    SetMode(GeometryTaskModeEnum.CutQuick);
                    break;
                case "Cut":
                    PerformCut();
                    break;
                case "Generalize":
                    SetMode(GeometryTaskModeEnum.Generalize);
                    break;
                case "SinglePartToMultiPart":
                    PerformMerge();
                    break;
                case "MultiPartToSinglePart":
                    PerformExplode();
                    break;
                case "SelectTarget":
                    SetMode(GeometryTaskModeEnum.SelectTarget);
                    break;
                case "BufferDef":
                    SetMode(GeometryTaskModeEnum.BufferDef);
                    break;
                case "Reset":
                    ResetCurrentMode();
                    break;
                case "ClearTargetGraphics":
                    ClearTargetGraphics();
                    break;
                case "CheckTopology":
                    CheckTopology();
                    break;
            }
        }
        private bool ToolBoxCMDCanExecute(object Param)
        {
            return true;
        }

        public Solvelin.WPFTools.Commands.RelayCommand ToolBoxEventCommand { get; set; }
        /// <summary>
        /// When the recorded previous mode equals the current one, the tool goes back to Default,
        /// and then the current mode is recorded. SetMode leaves _PreviousMode equal to Mode,
        /// because UpdateCurrentMode copies the already updated Mode, so a call right after SetMode
        /// resets to Default; a call after ResetCurrentMode only records Default.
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

        #region ForBackup ...
        public List<BasicUnit> _Backup = new List<BasicUnit>();
        public List<BasicUnit> _BackupAux = new List<BasicUnit>();
        #endregion

        #region Buffer
        private double _BufferDistance = 100;
        private bool _RoundBufferDistance = true;
        #endregion

        #region Snap
        /// <summary>
        /// Default snap distance; it is sent to the map as the snap cursor size, and PerformSnap
        /// scales it by map scale and screen resolution before use.
        /// </summary>
        private double _SnapDistance = 15;
        #endregion

        #region RestrictedSizes
        private double _GeneralizeAreaMaxSize = 100;
        private double _CutAtPointMaxSize = 100;
        #endregion

        List<Graphic> _TargetGraphics = new List<Graphic>();

        #region Constructors ...
        /// <summary>
        /// Only the commands are wired here; no map is known yet, so SetMapManager must follow
        /// before any tool can act.
        /// </summary>
        public GeometryTaskManager() : base()
        {
            ToolBoxCMDCommand = new GeneralCommand(ToolBoxCMD, ToolBoxCMDCanExecute);
            ToolBoxEventCommand = new Solvelin.WPFTools.Commands.RelayCommand(ToolBoxEvent);
        }
        #endregion

        #region Methods ...
        /// <summary>
        /// The mode is stored first because RefreshCurrentMode reads Mode to choose the draw setup.
        /// </summary>
        internal void SetMode(GeometryTaskModeEnum Mode)
        {
            this.Mode = Mode;
            RefreshCurrentMode();
        }
        /// <summary>
        /// Holds only the vertex count of the two-click buffer measure line.
        /// </summary>
        private class DummyGeometry
        {
            public int NumVertices = 0;
        }
        /// <summary>
        /// StopLineDrawing runs first so the VertexAdded handler is detached before BufferDef
        /// attaches it again, which keeps it to one subscription. Rectangle modes wait for a drag,
        /// CutQuick takes a polyline of any length, and BufferDef takes a polyline that
        /// MapDraw_VertexAdded ends after two vertices.
        /// </summary>
        private void RefreshCurrentMode()
        {
            StopLineDrawing();
            switch (Mode)
            {
                case GeometryTaskModeEnum.Default:
                    ResetCurrentMode();
                    break;
                case GeometryTaskModeEnum.CutQuick:
                    UpdateMapDrawMode(true, DrawMode.Polyline);
                    break;
                case GeometryTaskModeEnum.CutAtPoint:
                    UpdateMapDrawMode(true, DrawMode.Rectangle);
                    break;
                case GeometryTaskModeEnum.Generalize:
                    UpdateMapDrawMode(true, DrawMode.Rectangle);
                    break;
                case GeometryTaskModeEnum.SelectTarget:
                    UpdateMapDrawMode(true, DrawMode.Rectangle);
                    break;
                case GeometryTaskModeEnum.BufferDef:
                    StartLineDrawing();
                    UpdateMapDrawMode(true, DrawMode.Polyline);
                    break;
            }
            UpdateCurrentMode(Mode);
        }
        /// <summary>
        /// Order: detach the vertex counter, record Default (with the outgoing mode saved as
        /// previous), then switch the proxy's drawing off.
        /// </summary>
        private void ResetCurrentMode()
        {
            StopLineDrawing();
            UpdateCurrentMode(GeometryTaskModeEnum.Default);
            UpdateMapDrawMode(false, ESRI.ArcGIS.Client.DrawMode.None);
        }
        /// <summary>
        /// Saves the outgoing mode in _PreviousMode before overwriting it.
        /// </summary>
        private void UpdateCurrentMode(GeometryTaskModeEnum Mode)
        {
            _PreviousMode = this.Mode;
            this.Mode = Mode;
        }

        Solvelin.WebGIS.Kernel.Map.MapDrawProxy _CurrentMapDrawProxy;
        /// <summary>
        /// If the old proxy is still drawing for this manager, its mode is reset so it stops
        /// sending shapes here; the comparison holds because delegates are equal when they share
        /// target and method. StopLineDrawing runs before the field is swapped, since it detaches
        /// from whatever proxy the field holds at that moment. RefreshCurrentMode then applies the
        /// current mode to the new proxy.
        /// </summary>
        private void SetMapDrawProxy(Solvelin.WebGIS.Kernel.Map.MapDrawProxy cMapDrawProxy)
        {
            if (_CurrentMapDrawProxy != null)
            {
                if (_CurrentMapDrawProxy.DrawComplete == new Action<ESRI.ArcGIS.Client.DrawEventArgs>(MapDraw_DrawComplete))
                {
                    _CurrentMapDrawProxy.ResetMode();
                }
            }
            StopLineDrawing();
            _CurrentMapDrawProxy = cMapDrawProxy;
            RefreshCurrentMode();            
        }
        /// <summary>
        /// Each time drawing is enabled, the symbols are set after the mode; with no proxy bound,
        /// the call does nothing.
        /// </summary>
        private void UpdateMapDrawMode(bool EnableDraw, ESRI.ArcGIS.Client.DrawMode DrawMode) 
        {
            if (_CurrentMapDrawProxy != null)
            {
                if (EnableDraw)
                {
                    _CurrentMapDrawProxy.SetMode(DrawMode, MapDraw_DrawComplete);
                    _CurrentMapDrawProxy.SetSymbols(GeometryTaskSymbols.DefaultLineSymbol, GeometryTaskSymbols.DefaultFillSymbol);
                }
                else
                {
                    _CurrentMapDrawProxy.ResetMode();
                }
            }
        }

        /// <summary>
        /// Receives each finished shape from the draw proxy and dispatches it on Mode. SelectTarget
        /// treats the shape as an Envelope, which matches the rectangle draw mode
        /// RefreshCurrentMode sets for it. Shapes that arrive in any other mode are dropped.
        /// </summary>
        private void MapDraw_DrawComplete(ESRI.ArcGIS.Client.DrawEventArgs e)
        {
            if (CurrentMap != null)
            {
                Geometry Geometry = e.Geometry;
                switch (Mode)
                {
                    case GeometryTaskModeEnum.BufferDef:
                        SetBufferDistance(Geometry);
                        break;
                    case GeometryTaskModeEnum.CutQuick:
                        PerformCut(Geometry);
                        break;
                    case GeometryTaskModeEnum.CutAtPoint:
                        PerformCutAtPoint(Geometry);
                        break;
                    case GeometryTaskModeEnum.Generalize:
                        PerformGeneralizeArea(Geometry);
                        break;
                    case GeometryTaskModeEnum.SelectTarget:
                        SelectTargetGraphics(((Envelope)Geometry).ToValidGeometry());
                        break;
                }
            }
        }
        /// <summary>
        /// A fresh DummyGeometry is created with the subscription, so counting starts at zero for
        /// each BufferDef session.
        /// </summary>
        private void StartLineDrawing()
        {
            if (_CurrentMapDrawProxy != null)
            {
                _CurrentMapDrawProxy.MapDraw.VertexAdded += MapDraw_VertexAdded;
                _DummyGeometry = new DummyGeometry();
            }
        }
        private void StopLineDrawing()
        {
            if (_CurrentMapDrawProxy != null)
            {
                _CurrentMapDrawProxy.MapDraw.VertexAdded -= MapDraw_VertexAdded;
                _DummyGeometry = null;
            }
        }
        /// <summary>
        /// Counts vertices only while a DummyGeometry exists. In polyline mode the second vertex
        /// ends the drawing, so two clicks at A and B give a two-point line with no finishing
        /// click, and the count goes back to zero for the next line.
        /// </summary>
        private void MapDraw_VertexAdded(object sender, VertexAddedEventArgs e)
        {
            if (_DummyGeometry != null)
            {
                _DummyGeometry.NumVertices++;
                if (e.DrawMode == DrawMode.Polyline)
                {
                    if (_DummyGeometry.NumVertices == 2)
                    {
                        _CurrentMapDrawProxy.MapDraw.CompleteDraw();
                        _DummyGeometry.NumVertices = 0;
                    }
                }
            }
        }
        /// <summary>
        /// Zero or negative distances leave the map's cursor size as it was.
        /// </summary>
        private void AcceptSnapDistanceChanged()
        {
            if ((SnapDistance > 0) && (CurrentMap != null))
            {
                CurrentMap.SnapDistanceCursorSize = SnapDistance;
            }
        }
        private void AcceptSnappingEnabled()
        {
            if (CurrentMap != null)
            {
                CurrentMap.SnapDistanceCursorIsEnabled = SnappingEnabled;
            }
        }

        #region Operations ...
        /// <summary>
        /// Returns false for a graphic the list already contains, so SelectTargetGraphics adds only
        /// one overlay copy per source.
        /// </summary>
        internal bool AddTargetGraphic(Graphic Graphic)
        {
            if (!TargetGraphics.Contains(Graphic))
            {
                TargetGraphics.Add(Graphic);
                return true;
            }
            return false;
        }
        /// <summary>
        /// With no map only the list is reset; otherwise every overlay copy carrying the target
        /// attribute key is removed. The query is materialized with ToArray so the graphics
        /// collection is not changed while the query still enumerates it.
        /// </summary>
        internal void ClearTargetGraphics()
        {
            TargetGraphics = new List<Graphic>();
            if (CurrentMap == null)
            {
                return;
            }
            var tmpgs = from x in CurrentMap.GLInfo.Graphics where x.Attributes.ContainsKey(_TargetGraphicID) select x;
            foreach (var tmpg in tmpgs.ToArray())
            {
                CurrentMap.GLInfo.Graphics.Remove(tmpg);
            }
        }
        /// <summary>
        /// Does nothing for a graphic that is not a target. Overlay copies are matched on the
        /// attribute value with == between object values, which compares references, so only copies
        /// made for this exact graphic instance are removed.
        /// </summary>
        internal void ClearTargetGraphicMono(Graphic cGraphic)
        {
            if (_TargetGraphics.Contains(cGraphic))
            {
                _TargetGraphics.Remove(cGraphic);
                if (CurrentMap != null)
                {
                    var tmpgs = from x in CurrentMap.GLInfo.Graphics where x.Attributes.ContainsKey(_TargetGraphicID) && x.Attributes[_TargetGraphicID] == cGraphic select x;
                    foreach (var tmpg in tmpgs.ToArray())
                    {
                        CurrentMap.GLInfo.Graphics.Remove(tmpg);
                    }
                }
            }
        }
        /// <summary>
        /// Uses the straight distance between the first and last vertex of the first path and
        /// ignores any vertices in between; a line from (0, 0) to (30, 40) sets 50. Shapes other
        /// than polylines leave BufferDistance unchanged.
        /// </summary>
        private void SetBufferDistance(Geometry Geometry)
        {
            if (Geometry is Polyline)
            {
                PointCollection Pts = ((Polyline)Geometry).Paths[0];
                MapPoint FirstPt = Pts[0];
                MapPoint LastPt = Pts[Pts.Count - 1];
                double D = Math.Sqrt((Math.Pow((LastPt.X - FirstPt.X), 2) + Math.Pow((LastPt.Y - FirstPt.Y), 2)));
                BufferDistance = (RoundBufferDistance) ? Math.Round(D) : D;
            }
        }
        /// <summary>
        /// The unit takes the current option values when it is created, so changing the properties
        /// later does not affect a unit already running.
        /// </summary>
        internal void PerformBuffer()
        {
            if (CurrentMap != null)
            {
                BufferUnit U = new BufferUnit(CurrentMap, BufferDistance);
                U.RemoveSourceGraphics = RemoveBufferSources;
                U.UnionResults = UnionResults;
                U.ResultsAsPolyline = ResultsAsPolyline;
                ExecuteUnit(U);
            }
        }
        /// <summary>
        /// The freshly drawn polyline is wrapped in a new Graphic and used as the cutter; any other
        /// shape type is ignored.
        /// </summary>
        internal void PerformCut(Geometry Geometry)
        {
            if ((CurrentMap != null) && (Geometry is Polyline))
            {
                CutPolylineUnit U = new CutPolylineUnit(CurrentMap,
                    new Graphic() { Geometry = Geometry });
                ExecuteUnit(U);
            }
        }
        #region Menu - CurrentCutGraphic, TargetGraphics ...
        /// <summary>
        /// X holds the target polylines and Z the selected polylines that are not already targets.
        /// With only Z, Z is passed alone; with only X, X alone; with both, Z comes first and X
        /// second. With neither, nothing runs, and IncludeCutter is set on every unit created here.
        /// </summary>
        internal void PerformCut()
        {
            Solvelin.WebGIS.Kernel.Map.MapProxy Map = _TargetMapManager.ActiveMap;
            if (Map != null)
            {
                // 1.) Kontrola oznacenych objektov na linie a naplnenie za ich tergety
                List<Graphic> XGraphics = new List<Graphic>();
                if (TargetGraphics.Count > 0)
                {
                    foreach (Graphic TargetGraphic in TargetGraphics)
                    {
                        if (TargetGraphic.Geometry is Polyline)
                        {
                            XGraphics.Add(TargetGraphic);
                        }
                    }
                }
                // 2.) Kontrola oznacenych grafických objektov
                List<Graphic> ZGraphics = new List<Graphic>();
                foreach (Graphic Graphic in Map.GraphicsManager.SelectedGraphics)
                {
                    if ((Graphic.Geometry is Polyline) && (!XGraphics.Contains(Graphic)))
                    {
                        ZGraphics.Add(Graphic);
                    }
                }
                // 3.) Aplikovanie operacie
                CutPolylineUnit U = null;
                if (XGraphics.Count == 0)
                {
                    // Medzi cielovymi objektmi nie je ziadna Polyline, preto pouzijeme oznacene graficke objekty v ZGraphics
                    if (ZGraphics.Count > 0)
                    {
                        U = new CutPolylineUnit(Map, ZGraphics);
                    }
                }
                else
                {
                    if (ZGraphics.Count == 0)
                    {
                        U = new CutPolylineUnit(Map, XGraphics);
                    }
                    else
                    {
                        U = new CutPolylineUnit(Map, ZGraphics, XGraphics);
                    }
                }
                // Aplikovanie operacie
                if (U != null)
                {
                    U.IncludeCutter = true;
                    ExecuteUnit(U);
                }
            }
        }
        #endregion

        /// <summary>
        /// The size check comes first, and a rectangle wider or taller than CutAtPointMaxSize is
        /// refused with a message; with the default 100, a 120 x 50 rectangle fails while an 80 x
        /// 90 one is cut.
        /// </summary>
        internal void PerformCutAtPoint(Geometry Geometry)
        {
            if ((Geometry.Extent.Width > CutAtPointMaxSize) || (Geometry.Extent.Height > CutAtPointMaxSize))
            {
                NotifyTaskFailed(String.Format("Maximální rozměry prostoru pro dělení linie v bodě jsou nastaveny na {0}x{0} m.", CutAtPointMaxSize));
                return;
            }

            if ((CurrentMap != null) && (Geometry is Envelope))
            {


                CutAtPointUnit U = new CutAtPointUnit(CurrentMap,
                    new Graphic() { Geometry = Geometry });
                ExecuteUnit(U);
            }
        }
        /// <summary>
        /// Same size rule as the cut at a point, using GeneralizeAreaMaxSize; the message states
        /// the limit as a square of that side.
        /// </summary>
        internal void PerformGeneralizeArea(Geometry Geometry)
        {
            if ((Geometry.Extent.Width > GeneralizeAreaMaxSize) || (Geometry.Extent.Height > GeneralizeAreaMaxSize))
            {
                NotifyTaskFailed(String.Format("Maximální rozměry prostoru pro generalizaci jsou nastaveny na {0}x{0} m.", GeneralizeAreaMaxSize));
                return;
            }

            if ((CurrentMap != null) && (Geometry is Envelope))
            {

                GeneralizeAreaUnit U = new GeneralizeAreaUnit(CurrentMap,
                    new Graphic() { Geometry = Geometry });
                ExecuteUnit(U);
            }
        }
        /// <summary>
        /// Like the simplify, explode, merge and difference operations below, this hands the unit
        /// only the active map.
        /// </summary>
        internal void PerformIntersect()
        {
            if (CurrentMap != null)
            {
                IntersectUnit U = new IntersectUnit(CurrentMap);
                ExecuteUnit(U);
            }
        }
        internal void PerformDifference()
        {
            if (CurrentMap != null)
            {
                DifferenceUnit U = new DifferenceUnit(CurrentMap);
                ExecuteUnit(U);
            }
        }
        /// <summary>
        /// Passes the current target list itself to the unit instead of a copy of its contents.
        /// </summary>
        internal void PerformTrimExtend()
        {
            if (CurrentMap != null)
            {
                TrimExtendUnit U = new TrimExtendUnit(CurrentMap, TargetGraphics);
                ExecuteUnit(U);
            }
        }
        internal void PerformSimplify()
        {
            if (CurrentMap != null)
            {
                SimplifyUnit U = new SimplifyUnit(CurrentMap);
                ExecuteUnit(U);
            }
        }
        internal void PerformExplode()
        {
            if (CurrentMap != null)
            {
                ExplodeUnit U = new ExplodeUnit(CurrentMap);
                ExecuteUnit(U);
            }
        }
        internal void PerformMerge()
        {
            if (CurrentMap != null)
            {
                MergeUnit U = new MergeUnit(CurrentMap);
                ExecuteUnit(U);
            }
        }
        /// <summary>
        /// The distance passed to the unit is CurrentScale divided by ScreenResolution, times
        /// 0.0254, times SnapDistance; for example, a scale of 9600 at resolution 96 with
        /// SnapDistance 15 gives 100 × 0.0254 × 15 = 38.1.
        /// </summary>
        internal void PerformSnap(Graphic EditedGraphic)
        {
            if ((CurrentMap != null) && (SnappingEnabled))
            {
                int ScreenResolution = CurrentMap.MapExtentManager.GetScreenResolution();
                double SnappingDistance = (CurrentMap.CurrentScale / ScreenResolution) * 2.54 / 100 * SnapDistance;
                SnapUnit U = new SnapUnit(CurrentMap, EditedGraphic, SnappingDistance, SnapEdgesOnly);
                ExecuteUnit(U);
            }
        }
        #endregion

        #region Technical ...
        /// <summary>
        /// Only one unit runs at a time: while IsBusy is set, a new unit is dropped, not queued.
        /// Handlers are attached before Execute so even a unit that finishes inside Execute reports
        /// back. IsBusy is cleared only in NotifyTaskCompleted or NotifyTaskFailed.
        /// </summary>
        private void ExecuteUnit(BasicUnit Unit)
        {
            if (!IsBusy)
            {
                IsBusy = true;
                Unit.TaskCompleted += Unit_TaskCompleted;
                Unit.TaskFailed += Unit_TaskFailed;
                Unit.Execute();
            }
        }
        /// <summary>
        /// Holding Shift limits the check to the selected graphics; otherwise all graphics are
        /// checked. With no map, the null list makes the check return true without raising the
        /// event.
        /// </summary>
        public bool CheckTopology()
        {
            IList<Graphic> Graphics = null;
            if (CurrentMap != null)
            {
                if ((Keyboard.Modifiers & ModifierKeys.Shift) > 0)
                {
                    Graphics = CurrentMap.GraphicsManager.SelectedGraphics;
                }
                else
                {
                    Graphics = CurrentMap.GraphicsManager.AllGraphics;
                }
            }
            return CheckTopology(Graphics);
        }
        public bool CheckTopology(IEnumerable<Graphic> Graphics)
        {
            if (Graphics == null)
            {
                return true;
            }
            else
            {
                // Only the geometries are passed on, so the errors reported cannot be tied back to
                // their graphics.
                return CheckTopology(from x in Graphics select x.Geometry);
            }
        }
        /// <summary>
        /// Gathers the error points GeometryValidator reports for every geometry into one list and
        /// returns true when that list is empty, which is also the result when no map is active and
        /// nothing was checked.
        /// </summary>
        public bool CheckTopology(IEnumerable<Geometry> Geoms)
        {
            if (Geoms == null)
            {
                return true;
            }
            else
            {
                IList<Geometry> XGeoms = new List<Geometry>();
                if (CurrentMap != null)
                {
                    string Msg;
                    IList<MapPoint> Pts;
                    StringBuilder SB = new StringBuilder();
                    foreach (Geometry Geom in Geoms)
                    {
                        if (!GeometryValidator.CheckTopology(Geom, out Pts, out Msg))
                        {
                            SB.AppendLine(Msg);
                            foreach (MapPoint Pt in Pts)
                            {
                                XGeoms.Add(Pt);
                            }
                        }
                    }
                    if (NotifyTopologyErrorsFound != null)
                    {
                        NotifyTopologyErrorsFound(this, new GeometryTaskManagerTopologyErrorsEventArgs() { Map = CurrentMap, Geometries = XGeoms, CopyItems = false });
                    }
                }
                return XGeoms.Count == 0;
            }
        }
        #endregion

        #region Selection ...
        /// <summary>
        /// ObjectSelectionHelper compares the graphics hit by the rectangle with the current
        /// targets and decides whether to clear everything, which selections to drop and which
        /// graphics are new; only the new ones get an overlay copy.
        /// </summary>
        internal void SelectTargetGraphics(Geometry Geometry)
        {
            if (CurrentMap != null)
            {
                List<Graphic> Graphics = CurrentMap.GraphicsManager.GetGraphicByGeometry(Geometry);
                ObjectSelectionAnalyzeOutput<Graphic> Analyze = ObjectSelectionHelper<Graphic>.Analyze(Graphics, TargetGraphics);

                // clear all existing selections, if selection flag is set
                if (Analyze.ClearAll)
                {
                    CurrentMap.GraphicsManager.ClearGraphicSelection();
                }

                // clear some selected items
                foreach (Graphic g in Analyze.XObjects)
                {
                    CurrentMap.GraphicsManager.ClearGraphicSelectionMono(g);
                }

                // change style of new graphics - object related
                Symbol X;
                Geometry Xg;
                Graphic Xgrp;
                foreach (Graphic item in Analyze.NewObjects)
                {
                    X = null;
                    Xg = item.Geometry;
                    if (Xg is MapPoint)
                    {
                        X = new SimpleMarkerSymbol() { Color = CreateBrush() };
                    }
                    if (Xg is MultiPoint)
                    {
                        X = new SimpleMarkerSymbol() { Color = CreateBrush() };
                    }
                    else if (Xg is Polyline)
                    {
                        X = new SimpleLineSymbol() { Color = CreateBrush(), Width = 3 };
                    }
                    else if (Xg is Polygon)
                    {
                        X = new SimpleFillSymbol() { Fill = CreateBrush(), BorderThickness = 2, BorderBrush = CreateBrush() };
                        ((SimpleFillSymbol)X).Fill.Opacity = 0.5;
                    }
                    else if (Xg is Envelope)
                    {
                        X = new SimpleFillSymbol() { Fill = CreateBrush(), BorderThickness = 2, BorderBrush = CreateBrush() };
                        ((SimpleFillSymbol)X).Fill.Opacity = 0.5;
                    }

                    // Add to TargetGraphics, if not exist
                    if (AddTargetGraphic(item))
                    {
                        // The overlay copy gets a cloned geometry and a link to its source through
                        // the attribute, so the highlight draws on its own and
                        // ClearTargetGraphicMono can find it again.
                        Xgrp = new Graphic();
                        Xgrp.Geometry = ESRI.ArcGIS.Client.Geometry.Geometry.Clone(item.Geometry);

                        Xgrp.Symbol = X;
                        Xgrp.Attributes.Add(_TargetGraphicID, item);
                        CurrentMap.GLInfo.Graphics.Add(Xgrp);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new opaque pure-green brush on every call; separate brushes matter because the
        /// fill's Opacity is then set to 0.5 without touching the border brush.
        /// </summary>
        private System.Windows.Media.SolidColorBrush CreateBrush()
        {
            System.Windows.Media.SolidColorBrush B = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 255, 0));

            return B;
        }

        #endregion
        #region Notifying ...
        private void Unit_TaskCompleted(object sender, BasicTaskEventArgs e)
        {
            NotifyTaskCompleted(e.Message, e.TaskResult);
        }
        /// <summary>
        /// Message order: the unit's own error text, then the task error's message on a new line,
        /// then the inner exception's message.
        /// </summary>
        private void Unit_TaskFailed(object sender, BasicTaskFailedEventArgs e)
        {
            StringBuilder Msg = new StringBuilder(e.ErrMessage);
            ESRI.ArcGIS.Client.Tasks.TaskFailedEventArgs TaskArgs = e.TaskFailedEventArgs;
            if (TaskArgs != null)
            {
                Msg.AppendLine(TaskArgs.Error.Message);
                if (TaskArgs.Error.InnerException != null)
                {
                    Msg.Append(TaskArgs.Error.InnerException.Message);
                }
            }
            NotifyTaskFailed(Msg.ToString());
        }
        private void NotifyTaskCompleted(string Message)
        {
            IsBusy = false;
            CurrentState = Message;
        }
        /// <summary>
        /// IsBusy and CurrentState are set before OnTaskCompleted fires, so handlers already see
        /// the manager as idle.
        /// </summary>
        private void NotifyTaskCompleted(string Message, TaskResult Result)
        {
            IsBusy = false;
            NotifyTaskCompleted(Message);

            if (OnTaskCompleted != null)
            {
                OnTaskCompleted(this, new BasicTaskEventArgs(Result));
            }
        }
        /// <summary>
        /// Serves both unit failures and the size checks; it clears IsBusy and shows the modal
        /// message box before raising OnTaskFailed.
        /// </summary>
        private void NotifyTaskFailed(string Message)
        {
            IsBusy = false;
            MessageBox.Show(Message.ToString());

            if (OnTaskFailed != null)
            {
                OnTaskFailed(this, new BasicTaskFailedEventArgs(Message));
            }
        }


        Solvelin.WebGIS.Kernel.MapManagement.MapManager _TargetMapManager;
        /// <summary>
        /// Handlers come off the previous manager before the new one is stored, so no manager's
        /// events arrive twice; the argument must not be null. No draw proxy is bound here, because
        /// that happens on the next active-map change.
        /// </summary>
        internal void SetMapManager(Solvelin.WebGIS.Kernel.MapManagement.MapManager MapManager)
        {
            if (_TargetMapManager != null)
            {
                _TargetMapManager.OnGraphicUnSelected -= MapManager_OnGraphicUnSelected;
                _TargetMapManager.OnGraphicUnSelectedAll -= MapManager_OnGraphicUnSelectedAll;
                _TargetMapManager.OnActiveMapChanged -= MapManager_OnActiveMapChanged;
            }

            _TargetMapManager = MapManager;

            _TargetMapManager.OnGraphicUnSelected += MapManager_OnGraphicUnSelected;
            _TargetMapManager.OnGraphicUnSelectedAll += MapManager_OnGraphicUnSelectedAll;
            _TargetMapManager.OnActiveMapChanged += MapManager_OnActiveMapChanged;
        }

        private void MapManager_OnRemoveGraphic(object sender, MapManagerGraphicEventArgs e)
        {
        }

        private void MapManager_OnGraphicUnSelected(object sender, MapManagerGraphicEventArgs e)
        {
            ClearTargetGraphicMono(e.Graphic);
        }

        private void MapManager_OnGraphicUnSelectedAll(object sender, EventArgs e)
        {
            ClearTargetGraphics();
        }
        /// <summary>
        /// The snap settings go to the new map first, then the draw proxy is rebound, which
        /// reapplies the current Mode to it; e.ActiveMap must not be null.
        /// </summary>
        private void MapManager_OnActiveMapChanged(object sender, MapManagerMapChangedEventArgs e)
        {
            AcceptSnapDistanceChanged();
            AcceptSnappingEnabled();
            SetMapDrawProxy(e.ActiveMap.MapDrawProxy);
        }
        #endregion
        #endregion
        #region Other
        /// <summary>
        /// Snapping runs only when SnappingEnabled is set and a map is active, and it goes through
        /// ExecuteUnit, so it is skipped while another unit is busy.
        /// </summary>
        internal void TrySnapping(Graphic EditedGraphic)
        {
            PerformSnap(EditedGraphic);
        }
        #endregion
    }
}
