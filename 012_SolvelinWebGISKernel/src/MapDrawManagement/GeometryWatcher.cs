/*
 * Turns drawing on a map into live measurement text. While IsActive is set, GeometryWatcher
 * listens to a Draw object's begin, vertex and complete events and to the map's mouse moves, and
 * collects the drawn vertices. At each step it builds MeasureResultDef items, which ShowOutput
 * formats into Message. The anchor point of a sketch is the last cursor position seen before
 * DrawBegin, and while a sketch is in progress the moving cursor point is added to the collected
 * vertices. ShowGeometryInfo produces the same kind of results for existing geometries grouped by
 * type, and the last finished geometry is kept so a command can show or hide it as a graphic on
 * the current map.
 */
using Solvelin.WebGIS.Kernel.GService;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.Measurement;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Symbols;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Input;

namespace Solvelin.WebGIS.Kernel.MapDrawManagement
{
    /// <summary>
    /// View model that computes measurements for the sketch being drawn or for given geometries,
    /// and publishes them as Results and as formatted Message text.
    /// </summary>
    public class GeometryWatcher : ViewModelBase
    {
        //-------------------------------------------------------------------------------------------------------
        #region Structures & events

        public event EventHandler<GeometryWatcherActivityChangedEventArgs> ActivityChanged;

        #endregion
        //-------------------------------------------------------------------------------------------------------
        #region Local variables

        private Draw _MapDraw;
        /// <summary>
        /// Last cursor position in map coordinates, captured only while no sketch is running;
        /// DrawBegin copies it into _LastPoint as the sketch's anchor.
        /// </summary>
        private MapPoint _TmpPoint;

        /// <summary>
        /// Anchor for rectangle and circle measurements; set at DrawBegin, moved to each added
        /// vertex, and cleared at DrawComplete.
        /// </summary>
        private MapPoint _LastPoint;
        /// <summary>
        /// Vertices of the current sketch; stays null when measuring is suppressed, so VertexAdded
        /// ignores vertices then.
        /// </summary>
        private PointCollection _MeasurePoints;

        /// <summary>
        /// Copy of the last completed geometry; used by the ShowLastGeometry command and for point
        /// results.
        /// </summary>
        private Geometry _LastGeometry;
        private MeasureGraphic _LastGraphic;

        /// <summary>
        /// Single instance whose X and Y are overwritten on each mouse move while drawing;
        /// CompletePoints adds this same object, so the added point follows the cursor.
        /// </summary>
        private MapPoint _CurrentPoint = new MapPoint();
        private MeasureSettingsManager _MeasureSettingsManager;
        private bool _IsActive;
        private string _Message;
        private ObservableCollection<MeasureResultDef> _Results = new ObservableCollection<MeasureResultDef>();

        #endregion
        //-------------------------------------------------------------------------------------------------------
        #region Global properties

        internal Func<MapProxy> CurrentMapProxyHandler { get; set; }

        public ObservableCollection<MeasureResultDef> Results
        {
            get { return _Results; }
            private set
            {
                _Results = value;
                NotifyPropertyChanged("Results");
            }
        }

        private bool IsDrawing { get; set; }
        /// <summary>
        /// When true, DrawBegin starts no measurement and DrawComplete keeps the previous
        /// _LastGeometry.
        /// </summary>
        internal bool SuppressMeasure { get; set; }

        public bool IsActive
        {
            get { return _IsActive; }
            set
            {
                _IsActive = value;
                NotifyPropertyChanged("IsActive");
                // Attaches or detaches the Draw handlers to match the new value and raises
                // ActivityChanged.
                UpdateActivitySettings(true);
            }
        }

        public string Message
        {
            get { return _Message; }
            set
            {
                _Message = value;
                NotifyPropertyChanged("Message");
            }
        }

        #endregion
        //-------------------------------------------------------------------------------------------------------
        #region Commands

        //... ShowGeometry
        public RelayCommand<string> ShowLastGeometryHandlerCommand { get; set; }
        private void ShowLastGeometryHandler(string Param)
        {
            //... zobrazit na mape posledni vytvorenou geometrii
            if (_LastGeometry != null)
            {
                if (CurrentMapProxyHandler != null)
                {
                    MapProxy cMP = CurrentMapProxyHandler();

                    if (cMP != null)
                    {
                        // bool.Parse accepts "True" or "False" in any letter case and throws
                        // FormatException for any other text, including null.
                        if (bool.Parse(Param))
                        {
                            // A new graphic is created on each show; its symbol depends on the
                            // geometry type, and GetTmpSymbol returns null for types it does not
                            // handle.
                            _LastGraphic = new MeasureGraphic { Geometry = _LastGeometry, Symbol = GetTmpSymbol(_LastGeometry) };
                            cMP.GLInfo.Graphics.Add(_LastGraphic);
                        }
                        else
                        {
                            // Hiding removes only the graphic remembered from the last show.
                            if (cMP.GLInfo.Graphics.Contains(_LastGraphic))
                                cMP.GLInfo.Graphics.Remove(_LastGraphic);
                        }
                    }
                }
            }
        }
        private bool ShowLastGeometryHandlerCanExecute(object Param)
        {
            return true;
        }

        #endregion
        //-------------------------------------------------------------------------------------------------------
        #region Constructors

        public GeometryWatcher()
        {
            //... command
            ShowLastGeometryHandlerCommand = new RelayCommand<string>(ShowLastGeometryHandler, ShowLastGeometryHandlerCanExecute);
        }

        #endregion
        //-------------------------------------------------------------------------------------------------------
        #region Interface

        internal void SetMapDraw(Draw cMapDraw)
        {
            // Handlers must be detached from the old Draw before the field is replaced; otherwise
            // the old Draw would keep calling into this watcher.
            ResetMapDrawEventHandlers();

            _MapDraw = cMapDraw;

            // Attaches only if IsActive is already true; otherwise setting IsActive later attaches
            // them.
            SetMapDrawEventHandlers();
        }

        #endregion
        //-------------------------------------------------------------------------------------------------------
        #region Event Handlers

        private void SetMapDrawEventHandlers()
        {
            if (_MapDraw != null && IsActive)
            {
                _MapDraw.Map.MouseMove += new MouseEventHandler(Map_MouseMove);
                _MapDraw.DrawBegin += new EventHandler(MapDraw_DrawBegin);
                _MapDraw.VertexAdded += new EventHandler<VertexAddedEventArgs>(MapDraw_VertexAdded);
                _MapDraw.DrawComplete += new EventHandler<DrawEventArgs>(MapDraw_DrawComplete);
            }
        }
        private void ResetMapDrawEventHandlers()
        {
            if (_MapDraw != null)
            {
                // Removal works with new delegate instances because delegates compare equal when
                // they have the same target and method.
                _MapDraw.Map.MouseMove -= new MouseEventHandler(Map_MouseMove);
                _MapDraw.DrawBegin -= new EventHandler(MapDraw_DrawBegin);
                _MapDraw.VertexAdded -= new EventHandler<VertexAddedEventArgs>(MapDraw_VertexAdded);
                _MapDraw.DrawComplete -= new EventHandler<DrawEventArgs>(MapDraw_DrawComplete);
            }
        }

        private void MapDraw_DrawBegin(object sender, EventArgs e)
        {
            // The cursor position captured before the first click becomes the anchor for rectangle
            // and circle sizes.
            _LastPoint = _TmpPoint;

            if (!SuppressMeasure)
            {
                IsDrawing = true;
                // A fresh collection per sketch, so vertices of earlier sketches are not counted.
                _MeasurePoints = new PointCollection();
            }
        }
        private void MapDraw_VertexAdded(object sender, VertexAddedEventArgs e)
        {
            if (_MeasurePoints != null)
            {
                _MeasurePoints.Add(e.Vertex);
                _LastPoint = e.Vertex;
            }
        }
        private void MapDraw_DrawComplete(object sender, DrawEventArgs e)
        {
            if (!SuppressMeasure)
            {
                // Cloned so that later changes to the Draw's geometry do not alter the stored
                // copy.
                _LastGeometry = Geometry.Clone(e.Geometry);
            }

            IsDrawing = false;

            // Only these modes produce their result from the finished geometry; the other modes
            // are updated continuously from mouse moves while drawing.
            switch (_MapDraw.DrawMode)
            {
                case DrawMode.Point:
                case DrawMode.Arrow:
                case DrawMode.Triangle:
                case DrawMode.Ellipse:
                    UpdateOutput();
                    break;
            }

            // Clearing after UpdateOutput means a suppressed next sketch finds _MeasurePoints null
            // and collects nothing.
            _MeasurePoints = null;
            _LastPoint = null;
        }

        private void Map_MouseMove(object sender, MouseEventArgs e)
        {
            System.Windows.Point cP = e.GetPosition(_MapDraw.Map);

            MapPoint cMP = _MapDraw.Map.ScreenToMap(cP);
            // ScreenToMap can return null, for example before the map has an extent; such moves
            // are ignored.
            if (cMP == null) { return; }

            if (IsDrawing)
            {
                // Coordinates are copied into the existing _CurrentPoint so that any collection
                // that already holds it sees the new position.
                _CurrentPoint.X = cMP.X;
                _CurrentPoint.Y = cMP.Y;

                 UpdateOutput();
            }
            else
            {
                // Cloned so the stored anchor candidate does not change with later moves.
                _TmpPoint = cMP.Clone();
            }
        }

        #endregion
        //-------------------------------------------------------------------------------------------------------
        #region Methods

        private void ResetOutput()
        {
            // Clears the stored geometry and removes its graphic from the map, so a new result
            // never shows a stale shape.
            _LastGeometry = null;
            if (_LastGraphic != null && CurrentMapProxyHandler != null)
            {
                MapProxy cMP = CurrentMapProxyHandler();
                if (cMP != null && cMP.GLInfo.Graphics.Contains(_LastGraphic))
                    cMP.GLInfo.Graphics.Remove(_LastGraphic);
            }
            _LastGraphic = null;
            Results.Clear();
            ShowOutput(string.Empty);
        }

        internal void ShowGeometryInfo(IList<Geometry> Geoms)
        {
            ResetOutput();

            // The reset comes first, so an inactive watcher or an empty list still clears the
            // previous output.
            if (!IsActive || Geoms == null || Geoms.Count == 0) { return; }
            MeasureResultDef cItem = new MeasureResultDef();
            // Results get one item per geometry type, not one per geometry; for example, two
            // polylines and one polygon give a line item and a polygon item.
            Dictionary<GeometryType, IList<Geometry>> Dict = GeometryHelper.CatgorizeGeometries(Geoms);
            foreach (KeyValuePair<GeometryType, IList<Geometry>> Record in Dict)
            {
                cItem = new MeasureResultDef();
                cItem.ShowDetails = false;
                switch (Record.Key)
                {
                    case GeometryType.Point:
                        cItem.ResultType = MeasureResultType.Point;
                        // Detailed coordinates are shown only when the whole input is a single
                        // point; a copy of its X and Y is stored.
                        if (Dict.Count == 1 && Record.Value.Count == 1)
                        {
                            MapPoint Tmp = Record.Value[0] as MapPoint;
                            cItem.Points = new MapPoint[] { new MapPoint(Tmp.X, Tmp.Y) };
                            cItem.ShowDetails = true;
                        }
                        else
                        {
                            cItem.Description = string.Format("BOD: {0}x", Record.Value.Count);
                            // Any geometry that is not a MapPoint becomes a null entry here,
                            // because of the as cast.
                            cItem.Points = Record.Value.Select(x => x as MapPoint).ToArray();
                        }
                        break;
                    case GeometryType.MultiPoint:
                        cItem.ResultType = MeasureResultType.Point;
                        cItem.Description = string.Format("MULTIBOD: {0}x", Record.Value.Count);
                        break;
                    case GeometryType.Polyline:
                        cItem.ResultType = MeasureResultType.Line;
                        cItem.Description = string.Format("LINIE: {0}x", Record.Value.Count);
                        // Totals are the sums over every geometry of this type; the casts assume
                        // the categorizer grouped only matching types under each key.
                        cItem.TotalLength = Record.Value.Sum(x => ((Polyline)x).ReturnLength());
                        break;
                    case GeometryType.Polygon:
                        cItem.ResultType = MeasureResultType.Polygon;
                        cItem.Description = string.Format("POLYGON: {0}x", Record.Value.Count);
                        cItem.TotalLength = Record.Value.Sum(x => ((Polygon)x).ReturnLength());
                        cItem.TotalArea = Record.Value.Sum(x => ((Polygon)x).ReturnArea());
                        break;
                }

                // A key not listed above still adds an item, with only ShowDetails set.
                Results.Add(cItem);
            }

            ShowOutput();
        }

        private void UpdateOutput()
        {
            MeasureResultDef cResult = new MeasureResultDef();
            // Set to false for modes whose output ShowGeometryInfo has already written.
            bool bShowOutput = true;
            switch (_MapDraw.DrawMode)
            {
                //... POINT
                case DrawMode.Point:
                    cResult.ResultType = MeasureResultType.Point;
                    cResult.Description = "BOD";

                    // Reached only from DrawComplete, after _LastGeometry was set from the
                    // finished point.
                    cResult.Points = new MapPoint[] { _LastGeometry as MapPoint };
                    break;
                //... FREEHAND LINE
                case DrawMode.Freehand:
                    cResult.ResultType = MeasureResultType.Line;
                    cResult.Description = "LINIE";

                    // Freehand uses only the recorded vertices, without the cursor point.
                    cResult.SegmentLength = MeasureCalculator.CalculateSegmentLength(_MeasurePoints);
                    cResult.TotalLength = MeasureCalculator.CalculateTotalLength(_MeasurePoints, false);

                    break;
                //... POLYLINE
                case DrawMode.Polyline:
                    // While drawing, the cursor point is added so the segment under the cursor is
                    // measured too; the final false means the line is not closed back to its
                    // start.
                    PointCollection ClonedPointsColl1 = CompletePoints(_MeasurePoints);

                    cResult.ResultType = MeasureResultType.Line;
                    cResult.Description = "LINIE";

                    cResult.SegmentLength = MeasureCalculator.CalculateSegmentLength(ClonedPointsColl1);
                    cResult.TotalLength = MeasureCalculator.CalculateTotalLength(ClonedPointsColl1, false);
                    break;
                //... ARROW + TRIANGLE + ELLIPSE
                case DrawMode.Arrow:
                case DrawMode.Triangle:
                case DrawMode.Ellipse:
                    // These shapes are measured from the finished geometry only; nothing is shown
                    // while the sketch is in progress.
                    if (!IsDrawing)
                    {
                        Geometry cGeom = _LastGeometry;
                        // ShowGeometryInfo calls ResetOutput, which sets _LastGeometry to null;
                        // saving and restoring it keeps the shape available to the
                        // ShowLastGeometry command.
                        ShowGeometryInfo(new Geometry[] { cGeom });
                        _LastGeometry = cGeom;
                    }
                    bShowOutput = false;
                    break;
                //... POLYGON
                case DrawMode.Polygon:
                    PointCollection ClonedPointsColl2 = CompletePoints(_MeasurePoints);

                    cResult.ResultType = MeasureResultType.Polygon;
                    cResult.Description = "POLYGON";

                    cResult.SegmentLength = MeasureCalculator.CalculateSegmentLength(ClonedPointsColl2);
                    // Passing true closes the ring, so the perimeter includes the edge from the
                    // last point back to the first.
                    cResult.TotalLength = MeasureCalculator.CalculateTotalLength(ClonedPointsColl2, true);
                    cResult.TotalArea = MeasureCalculator.CalculateTotalArea(ClonedPointsColl2);
                    break;
                //... RECTANGLE
                case DrawMode.Rectangle:

                    cResult.ResultType = MeasureResultType.Rectangle;
                    cResult.Description = "PRAVOÚHELNÍK";

                    // Reached only from mouse moves while drawing; the collection is cleared in
                    // place and refilled with the four corners spanned by the anchor and the
                    // cursor.
                    _MeasurePoints.Clear();
                    // Corner order puts index 1 on the anchor's X and index 3 on the anchor's Y.
                    // For an anchor (0,0) and cursor (4,3), index 3 is (4,0), giving the width,
                    // and index 1 is (0,3), giving the height.
                    _MeasurePoints.Add(new MapPoint(_LastPoint.X, _LastPoint.Y));
                    _MeasurePoints.Add(new MapPoint(_LastPoint.X, _CurrentPoint.Y));
                    _MeasurePoints.Add(new MapPoint(_CurrentPoint.X, _CurrentPoint.Y));
                    _MeasurePoints.Add(new MapPoint(_CurrentPoint.X, _LastPoint.Y));
                    cResult.TotalLength = MeasureCalculator.CalculateTotalLength(_MeasurePoints, true);

                    cResult.TotalArea = MeasureCalculator.CalculateTotalArea(_MeasurePoints);
                    cResult.Width = MeasureCalculator.CalculateDistance(_MeasurePoints[0], _MeasurePoints[3]);
                    cResult.Height = MeasureCalculator.CalculateDistance(_MeasurePoints[0], _MeasurePoints[1]);

                    break;
                case DrawMode.Circle:
                    cResult.ResultType = MeasureResultType.Circle;
                    cResult.Description = "KRUH";

                    // The radius is the distance from the anchor to the cursor, and the circle is
                    // centred on the anchor.
                    double Radius = MeasureCalculator.CalculateDistance(_LastPoint, _CurrentPoint);
                    Circle cCircle = new Circle(_LastPoint, Radius);
                    if (cCircle.Rings.Count > 0)
                    {
                        // The circle's first ring replaces the vertex list; if the ring list is
                        // empty, the result keeps only its type and description.
                        _MeasurePoints = cCircle.Rings[0];

                        cResult.Radius = Radius;
                        cResult.TotalLength = MeasureCalculator.CalculateTotalLength(_MeasurePoints, true);
                        cResult.TotalArea = MeasureCalculator.CalculateTotalArea(_MeasurePoints);
                    }

                    break;
            }

            if (bShowOutput)
            {
                // The result of a live sketch always replaces all earlier results with this single
                // item.
                Results.Clear();
                Results.Add(cResult);
                ShowOutput();
            }
        }

        private PointCollection CompletePoints(PointCollection PC)
        {
            // The collection is copied before the cursor point is added, so repeated mouse moves
            // do not pile extra points into the sketch; after drawing, the original is returned
            // unchanged.
            if (IsDrawing)
            {
                PointCollection ClonedPoints = new PointCollection(PC);
                ClonedPoints.Add(_CurrentPoint);
                return ClonedPoints;
            }
            else
                return PC;
        }

        private void ShowOutput()
        {
            StringBuilder sb = new StringBuilder();

            // One formatted line per result, in Results order; an empty Results list gives an
            // empty message.
            foreach (MeasureResultDef Item in Results)
            {
                sb.AppendLine(MeasureResultFactory.GetOutput(Item));
            }

            ShowOutput(sb.ToString());
        }
        private void ShowOutput(string Output)
        {
            Message = Output;
        }

        /// <summary>
        /// The event is raised after the handlers change, carrying the new IsActive value.
        /// </summary>
        private void UpdateActivitySettings(bool NotifyActivityChanged)
        {
            if (IsActive)
            {
                SetMapDrawEventHandlers();
            }
            else
            {
                ResetMapDrawEventHandlers();
            }

            if (NotifyActivityChanged && ActivityChanged != null)
            {
                ActivityChanged(this, new GeometryWatcherActivityChangedEventArgs(IsActive));
            }
        }

        public void SetMeasureSettingsManager(MeasureSettingsManager Manager)
        {
            _MeasureSettingsManager = Manager;
            // Manager must not be null, because the subscription reads it straight away.
            _MeasureSettingsManager.UnitsChaged += new EventHandler(MeasureSettingsManager_UnitsChaged);
        }
        private void MeasureSettingsManager_UnitsChaged(object sender, EventArgs e)
        {
            // Rebuilds the message from the stored results without recomputing them, so only the
            // formatting can follow the new units.
            ShowOutput();
        }

        /// <summary>
        /// Picks a shared symbol by geometry type; an envelope is drawn with the polygon fill.
        /// </summary>
        private ESRI.ArcGIS.Client.Symbols.Symbol GetTmpSymbol(Geometry Geom)
        {
            if (Geom is MapPoint)
                return GeometryWatcherSymbols.DefaultMarkerSymbol;
            else if (Geom is MultiPoint)
                return GeometryWatcherSymbols.DefaultMarkerSymbol;
            else if (Geom is Polyline)
                return GeometryWatcherSymbols.DefaultLineSymbol;
            else if (Geom is Polygon)
                return GeometryWatcherSymbols.DefaultFillSymbol;
            else if (Geom is Envelope)
                return GeometryWatcherSymbols.DefaultFillSymbol;
            // Other geometry types get no symbol.
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Carries the watcher's IsActive value at the moment ActivityChanged is raised.
    /// </summary>
    public class GeometryWatcherActivityChangedEventArgs : EventArgs
    {
        public bool IsActive { get; set; }

        public GeometryWatcherActivityChangedEventArgs(bool IsActive)
        {
            this.IsActive = IsActive;
        }
    }

    /// <summary>
    /// Symbol instances shared by every graphic that the watcher adds to the map.
    /// </summary>
    internal static class GeometryWatcherSymbols
    {
        internal static ESRI.ArcGIS.Client.Symbols.MarkerSymbol DefaultMarkerSymbol { get; private set; }
        internal static ESRI.ArcGIS.Client.Symbols.MarkerSymbol CenterMarkerSymbol { get; private set; }
        internal static ESRI.ArcGIS.Client.Symbols.LineSymbol DefaultLineSymbol { get; private set; }
        internal static ESRI.ArcGIS.Client.Symbols.FillSymbol DefaultFillSymbol { get; private set; }

        //----------------------------

        static System.Windows.Media.Color MajorColor = System.Windows.Media.Color.FromArgb(255, 255, 255, 102);
        /// <summary>
        /// Border colour for fills; MajorColor is used for markers, lines and fill interiors.
        /// </summary>
        static System.Windows.Media.Color MinorColor = System.Windows.Media.Color.FromArgb(255, 255, 204, 0);

        /// <summary>
        /// Runs once, before first use, so all watchers share these same objects.
        /// </summary>
        static GeometryWatcherSymbols()
        {
            DefaultMarkerSymbol = new ESRI.ArcGIS.Client.Symbols.SimpleMarkerSymbol
            {
                Color = new System.Windows.Media.SolidColorBrush(MajorColor),
                Size = 12,
                Style = ESRI.ArcGIS.Client.Symbols.SimpleMarkerSymbol.SimpleMarkerStyle.Circle,
            };
            CenterMarkerSymbol = new ESRI.ArcGIS.Client.Symbols.SimpleMarkerSymbol
            {
                Color = new System.Windows.Media.SolidColorBrush(MajorColor),
                Size = 12,
                Style = ESRI.ArcGIS.Client.Symbols.SimpleMarkerSymbol.SimpleMarkerStyle.Cross,
            };
            DefaultLineSymbol = new ESRI.ArcGIS.Client.Symbols.SimpleLineSymbol
            {
                Color = new System.Windows.Media.SolidColorBrush(MajorColor),
                Width = 2,
            };
            // Fill and border use separate brushes, one from each of the two colours.
            DefaultFillSymbol = new ESRI.ArcGIS.Client.Symbols.SimpleFillSymbol
            {
                Fill = new System.Windows.Media.SolidColorBrush(MajorColor),
                BorderBrush = new System.Windows.Media.SolidColorBrush(MinorColor),
                BorderThickness = 2,
            };
        }
    }
}
