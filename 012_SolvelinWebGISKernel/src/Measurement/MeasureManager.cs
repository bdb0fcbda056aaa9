/*
 * Drives interactive measuring on the active map. A toolbar command picks a MeasureMode, and
 * SetMode hands the matching draw mode and the MapDraw_DrawComplete callback to the active map's
 * draw proxy. When a drawing completes, the static Measure turns the geometry into a
 * MeasureResultDef, MeasureResultFactory formats it into Result, and OnMeasureCompleted reports
 * the geometry. The raw result is kept, so a unit change in the settings manager rewrites Result
 * without redrawing. Until SetMapManager has been called, SetMode only records the mode and
 * nothing is drawn.
 */
using System;
using System.Linq;
using System.Windows.Input;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;

namespace Solvelin.WebGIS.Kernel.Measurement
{
    /// <summary>
    /// Měření na aktivní mapě: bod, linie, polygon, obdélník nebo kruh se nakreslí a výsledek se
    /// vypíše v jednotkách nastavení (Result); dokončené měření hlásí OnMeasureCompleted.
    /// </summary>
    public class MeasureManager : ViewModelBase
    {
        /// <summary>
        /// Raised after every completed drawing, once Result already shows the new measure; the
        /// arguments carry the drawn geometry.
        /// </summary>
        public event MeasureManagerEventHandler OnMeasureCompleted;

        private MapManager _MapManager;
        private MeasureSettingsManager _SettingsManager;
        /// <summary>
        /// Raw measure of the last drawing, in map units. Unit changes reformat it, and it is null
        /// before any drawing and after ClearResult.
        /// </summary>
        private MeasureResultDef _LastResult;

        private MeasureMode _Mode;
        public MeasureMode Mode
        {
            get { return _Mode; }
            private set
            {
                _Mode = value;
                NotifyPropertyChanged(() => Mode);
            }
        }

        private string _Result;
        public string Result
        {
            get { return _Result; }
            private set
            {
                _Result = value;
                NotifyPropertyChanged(() => Result);
            }
        }

        public ICommand ToolBoxCMDCommand { get; set; }
        private void ToolBoxCMD(object Param)
        {
            // Maps the toolbar's text parameter to a mode: "Line" selects PolyLine, and "Clear"
            // empties the result but keeps the current mode. Any other text does nothing.
            switch (Param.ToString())
            {
                case "Point": SetMode(MeasureMode.Point); break;
                case "Line": SetMode(MeasureMode.PolyLine); break;
                case "Polygon": SetMode(MeasureMode.Polygon); break;
                case "Rectangle": SetMode(MeasureMode.Rectangle); break;
                case "Circle": SetMode(MeasureMode.Circle); break;
                case "Clear": ClearResult(); break;
            }
        }
        private bool ToolBoxCMDCanExecute(object Param)
        {
            return true;
        }

        public RelayCommand ToolBoxEventCommand { get; set; }
        /// <summary>
        /// Mode seen at the previous toolbar event; together with ToolBoxEvent it lets a second
        /// press of the same tool switch measuring off.
        /// </summary>
        private MeasureMode _PreviousMode;
        private void ToolBoxEvent()
        {
            // Example: a "Polygon" press sets Polygon, and this event stores it. A second press
            // sets Polygon again, so the stored and current modes match and measuring returns to
            // None. The stored mode then becomes None, so a third press starts Polygon afresh.
            if (_PreviousMode == Mode && Mode != MeasureMode.None)
            {
                SetMode(MeasureMode.None);
            }
            _PreviousMode = Mode;
        }

        public MeasureManager()
        {
            ToolBoxCMDCommand = new GeneralCommand(ToolBoxCMD, ToolBoxCMDCanExecute);
            ToolBoxEventCommand = new RelayCommand(ToolBoxEvent);
        }

        public void SetMapManager(MapManager cMapManager)
        {
            // Detaches from the previous manager so a replaced MapManager no longer drives this
            // instance.
            if (_MapManager != null)
                _MapManager.OnActiveMapChanged -= MapManager_OnActiveMapChanged;
            _MapManager = cMapManager;
            _MapManager.OnActiveMapChanged += MapManager_OnActiveMapChanged;
        }

        public void SetMeasureSettingsManager(MeasureSettingsManager cSettingsManager)
        {
            // Detaches from the previous settings manager so only the current one triggers
            // reformatting.
            if (_SettingsManager != null)
                _SettingsManager.UnitsChaged -= SettingsManager_UnitsChaged;
            _SettingsManager = cSettingsManager;
            _SettingsManager.UnitsChaged += SettingsManager_UnitsChaged;
        }

        private void SettingsManager_UnitsChaged(object sender, EventArgs e)
        {
            // Reformats the kept raw result in the new units; nothing is redrawn or remeasured.
            if (_LastResult != null)
                Result = MeasureResultFactory.GetOutput(_LastResult);
        }

        private void MapManager_OnActiveMapChanged(object sender, MapManagerMapChangedEventArgs e)
        {
            // Reapplies the current mode to the newly active map so an active tool carries over to
            // it.
            SetMode(Mode);
        }

        public void ClearResult()
        {
            _LastResult = null;
            Result = string.Empty;
        }

        private void SetMode(MeasureMode cMode)
        {
            // Mode is stored even when no map is active, so the next active-map change applies it
            // through MapManager_OnActiveMapChanged.
            Mode = cMode;
            MapProxy map = _MapManager == null ? null : _MapManager.ActiveMap;
            if (map == null)
                return;
            switch (cMode)
            {
                case MeasureMode.Point: map.MapDrawProxy.SetMode(DrawMode.Point, MapDraw_DrawComplete); break;
                case MeasureMode.Line:
                case MeasureMode.PolyLine: map.MapDrawProxy.SetMode(DrawMode.Polyline, MapDraw_DrawComplete); break;
                case MeasureMode.Polygon: map.MapDrawProxy.SetMode(DrawMode.Polygon, MapDraw_DrawComplete); break;
                case MeasureMode.Rectangle: map.MapDrawProxy.SetMode(DrawMode.Rectangle, MapDraw_DrawComplete); break;
                case MeasureMode.Circle:
                case MeasureMode.CircleD: map.MapDrawProxy.SetMode(DrawMode.Circle, MapDraw_DrawComplete); break;
                // None and any unlisted mode stop drawing on the map.
                default: map.MapDrawProxy.ResetMode(); break;
            }
        }

        private void MapDraw_DrawComplete(DrawEventArgs e)
        {
            // Measured with the Mode in force when the drawing completes; that mode decides
            // whether a polygon is reported as a circle.
            _LastResult = Measure(e.Geometry, Mode);
            Result = MeasureResultFactory.GetOutput(_LastResult);
            OnMeasureCompleted?.Invoke(this, new MeasureManagerEventArgs() { Geometry = e.Geometry });
        }

        /// <summary>
        /// The measure of a drawn geometry in map units.
        /// </summary>
        public static MeasureResultDef Measure(Geometry cGeometry, MeasureMode cMode)
        {
            // ShowDetails is true, so GetOutput prints the coordinates of every point.
            var result = new MeasureResultDef() { ShowDetails = true };
            if (cGeometry is MapPoint)
            {
                result.ResultType = MeasureResultType.Point;
                result.Description = "BOD";
                result.Points = new[] { (MapPoint)cGeometry };
            }
            else if (cGeometry is Polyline)
            {
                var points = new PointCollection(((Polyline)cGeometry).Paths.SelectMany(x => x));
                result.ResultType = MeasureResultType.Line;
                result.Description = "LINIE";
                // Each path is summed as an open line, so the gap between two paths is not
                // counted. Example: the single path (0,0), (3,4), (3,10) gives 5 + 6 = 11.
                result.TotalLength = ((Polyline)cGeometry).Paths.Sum(p => MeasureCalculator.CalculateTotalLength(p, false));
                // The points of all paths are flattened, so this is the last segment of the whole
                // sequence; in the example above, that is 6.
                result.SegmentLength = MeasureCalculator.CalculateSegmentLength(points);
            }
            else if (cGeometry is Envelope)
            {
                var e = (Envelope)cGeometry;
                result.ResultType = MeasureResultType.Rectangle;
                result.Description = "PRAVOÚHELNÍK";
                result.Width = e.Width;
                result.Height = e.Height;
                // Example: a 3 × 4 envelope gives a perimeter of 2·(3+4) = 14 and an area of 12.
                result.TotalLength = 2 * (e.Width + e.Height);
                result.TotalArea = e.Width * e.Height;
            }
            else if (cGeometry is Polygon)
            {
                // Only the first ring is measured; a polygon with no rings falls back to an empty
                // collection, which yields zero length and area.
                var ring = ((Polygon)cGeometry).Rings.FirstOrDefault() ?? new PointCollection();
                if (cMode == MeasureMode.Circle || cMode == MeasureMode.CircleD)
                {
                    result.ResultType = MeasureResultType.Circle;
                    result.Description = "KRUH";
                    var extent = cGeometry.Extent;
                    // The radius is taken from the extent, not from the points: a circle of radius
                    // 10 has an extent 20 wide, so the radius is 10.
                    result.Radius = extent.Width / 2;
                }
                else
                {
                    result.ResultType = MeasureResultType.Polygon;
                    result.Description = "POLYGON";
                }
                // The length is computed as closed; for a ring that already repeats its first
                // point, the closing segment adds 0. SegmentLength stays 0 for polygons and
                // circles.
                result.TotalLength = MeasureCalculator.CalculateTotalLength(ring, true);
                result.TotalArea = MeasureCalculator.CalculateTotalArea(ring);
            }
            return result;
        }
    }
}
