/*
 * Turns text describing geometries into map geometries and turns map geometries back into text.
 * GeomDesc holds the text, or GeomDescSelection holds just a selected part of it, and the current
 * geometry picker parses it. The parsed geometries can be shown as temporary preview graphics
 * through ToolboxHandler, drawn as features through TargetMapDrawManager, zoomed to, or passed to
 * GConverter. In the other direction, the active map's selected graphics (or all of them), or
 * geometries drawn with the toolbox, are formatted back into GeomDesc. The picker's Message
 * property carries parse errors, and each parsing action skips its map work when Message is
 * non-blank after parsing. SetMapManager has to run before any map action, because
 * TargetMapManager is dereferenced directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.MapDrawManagement;
using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Symbols;
using MessageBox = System.Windows.MessageBox;
using Solvelin.WebGIS.Kernel.GBuilder.GeometryPickers;
using ESRI.ArcGIS.Client;
using LineSeg = ESRI.ArcGIS.Client.Geometry.LineSegment;
using SimpleLineSymbol = ESRI.ArcGIS.Client.Symbols.SimpleLineSymbol;
using Ionic.Zip;

namespace Solvelin.WebGIS.Kernel.GBuilder
{
    public class GBuilderM : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Starts as true; while it is false, StringToGraphics returns at once and nothing is drawn
        /// as a feature.
        /// </summary>
        private bool _FixGeometryIsEnabled = true;

        public bool FixGeometryIsEnabled
        {
            get { return _FixGeometryIsEnabled; }
            set
            {
                _FixGeometryIsEnabled = value;
                NotifyPropertyChanged("FixGeometryIsEnabled");
            }
        }

        /// <summary>
        /// Time of the last key event seen by GeomDescKey while Ctrl was held; it starts at
        /// DateTime.MinValue, so no key counts as a late Ctrl key before the first Ctrl press.
        /// </summary>
        private DateTime _LastCtrlKeyPress;
        private bool _WrapText;
        private bool _AutoZoom;
        private bool _AutoCreateGeometries;

        private string _GeomDesc;

        public string GeomDesc
        {
            get { return _GeomDesc; }
            set
            {
                _GeomDesc = value;
                NotifyPropertyChanged("GeomDesc");
            }
        }

        /// <summary>
        /// When non-blank, StringToGeometries parses only this selected text instead of the whole
        /// GeomDesc.
        /// </summary>
        private string _GeomDescSelection;

        public string GeomDescSelection
        {
            get { return _GeomDescSelection; }
            set
            {
                _GeomDescSelection = value;
                NotifyPropertyChanged("GeomDescSelection");
            }
        }

        /// <summary>
        /// The setter also pushes the value into GConverter, so GConverter must already be
        /// assigned, which the constructor does.
        /// </summary>
        public Boolean WrapText
        {
            get { return _WrapText; }
            set
            {
                _WrapText = value;
                NotifyPropertyChanged("WrapText");
                GConverter.SetWrapText(value);
            }
        }

        public Boolean AutoZoom
        {
            get { return _AutoZoom; }
            set
            {
                _AutoZoom = value;
                NotifyPropertyChanged("AutoZoom");
            }
        }

        public Boolean AutoCreateGeometries
        {
            get { return _AutoCreateGeometries; }
            set
            {
                _AutoCreateGeometries = value;
                NotifyPropertyChanged("AutoCreateGeometries");
            }
        }

        /// <summary>
        /// Built by CreateGPickers in the constructor; element 0 becomes the initial
        /// CurrentGeometryPicker.
        /// </summary>
        public IGeometryPicker[] GeometryPickers { get; set; }

        private IGeometryPicker _CurrentGeometryPicker;

        public IGeometryPicker CurrentGeometryPicker
        {
            get { return _CurrentGeometryPicker; }
            set
            {
                _CurrentGeometryPicker = value;
                NotifyPropertyChanged("CurrentGeometryPicker");
            }
        }

        /// <summary>
        /// Filtered view over GeometryPickers; the filter comes from UserModeManager, and
        /// RefreshView reapplies it when the user mode changes.
        /// </summary>
        CollectionViewSource _GeometryPickersView;
        public CollectionViewSource GeometryPickersView
        {
            get { return _GeometryPickersView; }
            set
            {
                _GeometryPickersView = value;
                RaisePropertyChanged("GeometryPickersView");
            }
        }

        GConverterM _GConverter;
        public GConverterM GConverter
        {
            get { return _GConverter; }
            set
            {
                _GConverter = value;
                NotifyPropertyChanged("GConverter");
            }
        }

        bool _ShowGConverter;
        public Boolean ShowGConverter
        {
            get { return _ShowGConverter; }
            set
            {
                _ShowGConverter = value;
                NotifyPropertyChanged("ShowGConverter");
                // Hiding the converter clears its state; showing it leaves the state unchanged.
                TryResetConverter();
            }
        }

        GBuilderUserModeManager _UserModeManager;
        public GBuilderUserModeManager UserModeManager {
            get { return _UserModeManager; }
            set
            {
                _UserModeManager = value;
                NotifyPropertyChanged("UserModeManager");
            }
        }

        private GBuilderToolboxHandler _ToolboxHandler;
        public GBuilderToolboxHandler ToolboxHandler
        {
            get { return _ToolboxHandler; }
            set
            {
                _ToolboxHandler = value;
            }
        }

        #endregion

        public RelayCommand<KeyEventArgs> GeomDescKeyCommand { get; set; }

        /// <summary>
        /// Treats a key as Ctrl-modified if Ctrl is held now, or if a Ctrl-held key arrived less
        /// than 100 ms earlier. For example, a V arriving 40 ms after such a key still counts as
        /// Ctrl+V.
        /// </summary>
        private void GeomDescKey(KeyEventArgs Param)
        {
            bool IsUsedCTRL = false;

            //ověření klávesy CTRL
            //přímé ověření
            if (((ModifierKeys)Keyboard.Modifiers & ModifierKeys.Control) > 0)
            {
                _LastCtrlKeyPress = DateTime.Now;
            }

            if (((ModifierKeys)Keyboard.Modifiers & ModifierKeys.Control) > 0 || ((DateTime.Now - _LastCtrlKeyPress).TotalMilliseconds < 100))
            {
                IsUsedCTRL = true;
            }

            // Ctrl+V redraws the preview from the text only when AutoCreateGeometries is on.
            if (IsUsedCTRL && Param.Key == Key.V)
            {
                if (AutoCreateGeometries)
                {
                    StringToGraphicsView();
                }
            }
        }
        private bool GeomDescKeyCanExecute(object Param)
        {
            return true;
        }

        public RelayCommand<string> GeomDescSelelectionChangedCommand { get; set; }

        private void GeomDescSelelectionChanged(string Param)
        {
            GeomDescSelection = Param;
        }
        private bool GeomDescSelelectionChangedCanExecute(object Param)
        {
            return true;
        }

        public RelayCommand<EventArgs> UserModeSelectionChangedCommand { get; set; }

        /// <summary>
        /// Reapplies the user-mode filter to this picker list and to the converter's list.
        /// </summary>
        private void UserModeSelectionChanged(EventArgs Param)
        {
            RefreshView();
            GConverter.RefreshView();
        }
        private bool UserModeSelectionChangedCanExecute(object Param)
        {
            return true;
        }

        #region ButtonCommand

        public ICommand ButtonCommand { get; set; }

        /// <summary>
        /// Dispatches on the parameter's string form, and ignores any unknown name. Message is
        /// cleared first so that each action starts without an earlier error, and the parsing
        /// actions can then test Message to see whether their own parse failed.
        /// </summary>
        private void Button(object Param)
        {
            CurrentGeometryPicker.Message = null;
            switch (Param.ToString())
            {
                case "StringToGraphicsView":
                    StringToGraphicsView();
                    break;
                case "StringToGraphics":
                    StringToGraphics();
                    break;
                case "GraphicsToString":
                    GraphicsToString();
                    break;
                case "Zoom":
                    Zoom();
                    break;
                case "Clear":
                    Reset();
                    break;
                case "ClearMessage":
                    CurrentGeometryPicker.Message = null;
                    break;
                case "ShowGConverter":
                    ShowGConverter = true;
                    break;
                case "Save":
                    SaveContentToFile();
                    break;
                case "Load":
                    LoadContentFromFile();
                    break;
                default:
                    break;
            }
        }

        private bool ButtonCanExecute(object Param)
        {
            return true;
        }


        #endregion ButtonCommand

        public GBuilderM()
        {
            ButtonCommand = new GeneralCommand(Button, ButtonCanExecute);
            GeomDescKeyCommand = new RelayCommand<KeyEventArgs>(GeomDescKey, GeomDescKeyCanExecute);
            GeomDescSelelectionChangedCommand = new RelayCommand<string>(GeomDescSelelectionChanged, GeomDescSelelectionChangedCanExecute);
            UserModeSelectionChangedCommand = new RelayCommand<EventArgs>(UserModeSelectionChanged, UserModeSelectionChangedCanExecute);

            GeometryPickers = CreateGPickers();
            // Index 0 is selected before the filtered view exists, so it may be a picker that the
            // user mode later hides, until RefreshView runs.
            CurrentGeometryPicker = GeometryPickers[0];
            
            UserModeManager = new GBuilderUserModeManager();
            GeometryPickersView = new CollectionViewSource();
            // The filter is attached before Source is assigned, so the view is first built already
            // filtered.
            GeometryPickersView.Filter += UserModeManager.GeometryPicersView_Filter;
            GeometryPickersView.Source = GeometryPickers;
            
            // The converter gets its own, separately created set of pickers, so its picker
            // selection and messages are independent of this one. Convert is passed in as the
            // callback that supplies it with parsed geometries.
            GConverter = new GConverterM(CreateGPickers(), Convert, UserModeManager);
            ToolboxHandler = new GBuilderToolboxHandler();
            // Geometries drawn with the toolbox come back through DrawGraphicCompleted and are
            // written into GeomDesc as text.
            ToolboxHandler.DrawGraphicCompleted = DrawGraphicCompleted;
        }

        /// <summary>
        /// Clears only the text and the preview layer; features already drawn through
        /// TargetMapDrawManager stay on the map.
        /// </summary>
        private void Reset()
        {
            GeomDesc = null;
            ToolboxHandler.ClearGraphicLayer();
        }

        private void TryResetConverter()
        {
            if (!ShowGConverter)
            {
                GConverter.Reset();
            }
        }

        /// <summary>
        /// Keeps the current picker if it is still visible after the filter is reapplied; otherwise
        /// it selects the first picker the view yields.
        /// </summary>
        private void RefreshView()
        {
            var preSelected = CurrentGeometryPicker;
            CurrentGeometryPicker = null;

            GeometryPickersView.View.Refresh();
            if (GeometryPickersView.View.Contains(preSelected))
            {
                CurrentGeometryPicker = preSelected;
            }
            else
            {
                var enumerator = GeometryPickersView.View.GetEnumerator();
                enumerator.MoveNext();
                CurrentGeometryPicker = enumerator.Current as IGeometryPicker;
            }

        }

        private void Zoom()
        {
            Geometry[] geometries = StringToGeometries();
            if (string.IsNullOrWhiteSpace(CurrentGeometryPicker.Message))
            {
                Zoom(geometries);
            }
        }

        /// <summary>
        /// Unions the extents of all geometries, starting from a new Envelope. A lone point gives
        /// zero width and height, which ZoomToExtent cannot use, so the map pans to it instead. Any
        /// other extent is enlarged by a factor of 1.1 for a margin, so a 100 x 50 extent becomes
        /// about 110 x 55 around the same center.
        /// </summary>
        private void Zoom(Geometry[] Geometries)
        {
            Envelope extent = new Envelope();
            foreach (Geometry geom in Geometries)
            {
                extent = extent.Union(geom.Extent);
            }

            // With no active map this does nothing.
            if (TargetMapManager.ActiveMap != null)
            {
                // when zoom to point extent is zero so that ZoomToExtent canot be used
                if (extent.Width == 0 && extent.Height == 0)
                {
                    TargetMapManager.ActiveMap.PanToExtent(extent);
                }

                else
                {
                    TargetMapManager.ActiveMap.ZoomToExtent(extent.Expand(1.1));
                }
            }
        }

        /// <summary>
        /// Blank text returns an empty array without calling the picker, so Message stays as the
        /// caller left it. A non-blank selection takes precedence over the full text, but it is
        /// used only when GeomDesc itself is non-blank.
        /// </summary>
        private Geometry[] StringToGeometries()
        {
            if (string.IsNullOrWhiteSpace(GeomDesc))
            {
                return new Geometry[0];
            }

            if (string.IsNullOrWhiteSpace(GeomDescSelection))
            {
                return CurrentGeometryPicker.GetGeometries(GeomDesc);
            }

            return CurrentGeometryPicker.GetGeometries(GeomDescSelection);
        }

        private void StringToGraphicsView()
        {
            // The old preview is removed even when the new text fails to parse, so a failed parse
            // leaves the preview layer empty.
            ToolboxHandler.ClearGraphicLayer();

            Geometry[] geoms = StringToGeometries();

            // A parse error in Message, or the lack of an active map, skips both drawing and
            // auto-zoom.
            if (string.IsNullOrWhiteSpace(CurrentGeometryPicker.Message) && TargetMapManager.ActiveMap != null)
            {
                foreach (var geom in geoms)
                {
                    var graphic = new GBuilderGraphic
                    {
                        Geometry = geom,
                        Symbol = GBuilderSymbols.GetSymbol(geom)
                    };

                    ToolboxHandler.ShowGraphic(graphic);
                }

                if (AutoZoom)
                {
                    Zoom(geoms);
                }
            }
        }

        /// <summary>
        /// Draws permanent features rather than preview graphics, and leaves the preview layer as
        /// it is.
        /// </summary>
        private void StringToGraphics()
        {
            if (!FixGeometryIsEnabled)
            {
                return;
            }
            Geometry[] geoms = StringToGeometries();

            if (string.IsNullOrWhiteSpace(CurrentGeometryPicker.Message) && TargetMapManager.ActiveMap != null)
            {
                foreach (var geom in geoms)
                {
                    TargetMapDrawManager.DrawFeature(geom);
                }

                if (AutoZoom)
                {
                    Zoom(geoms);
                }
            }
        }

        private void GraphicsToString()
        {
            GeomDesc = CurrentGeometryPicker.GetText(GetGraphics());
        }

        /// <summary>
        /// Prefers the active map's selected graphics and falls back to all of its graphics; with
        /// no active map it returns an empty list, which the picker formats.
        /// </summary>
        private List<Graphic> GetGraphics()
        {
            List<Graphic> graphics = new List<Graphic>();

            if (TargetMapManager.ActiveMap != null)
            {
                var map = TargetMapManager.ActiveMap;

                graphics = map.GraphicsManager.SelectedGraphics.Count == 0 ? map.GraphicsManager.AllGraphics : map.GraphicsManager.SelectedGraphics;
            }

            return graphics;
        }

        /// <summary>
        /// Callback run by GConverter. A parse error resets the converter, so it never shows
        /// results from earlier text.
        /// </summary>
        private void Convert()
        {
            Geometry[] geoms = StringToGeometries();
            if (string.IsNullOrWhiteSpace(CurrentGeometryPicker.Message))
            {
                GConverter.Convert(geoms);
            }
            else
            {
                GConverter.Reset();
            }
        }

        /// <summary>
        /// Toolbox drawings replace the whole text with the current picker's format of the drawn
        /// geometries.
        /// </summary>
        private void DrawGraphicCompleted(IEnumerable<Geometry> Geometries)
        {
            GeomDesc = CurrentGeometryPicker.GetText(Geometries);
        }

        /// <summary>
        /// Creates new picker instances on each call; the constructor calls it twice, once for this
        /// view model and once for the converter. The order sets the list order, and the first
        /// entry is the default picker.
        /// </summary>
        private IGeometryPicker[] CreateGPickers()
        {
            return new IGeometryPicker[]
            {
                new GpSjtskEastNorth(),
                new GpSjtskEastNorthSTG(),
                new GpSjtskSouthWest(),
                new GpSjtskSouthWestSTG(),

                new GpWgs84LatLon(),
                new GpWgs84LatLonCl(),
                new GpWgs84LatLonScl(),
                new GpWgs84LatLonPC(),
                new GpWgs84LatLonPCCl(),
                new GpWgs84LatLonPCScl(),
                new GpWgs84LatLonSTG(),

                new GpWgs84LonLat(),
                new GpWgs84LonLatCl(),
                new GpWgs84LonLatScl(),
                new GpWgs84LonLatPC(),
                new GpWgs84LonLatPCCl(),
                new GpWgs84LonLatPCScl(),
                new GpWgs84LonLatSTG(),
                new GpWgs84Gpx()
            };
        }

        public MapManager TargetMapManager
        {
            get { return _TargetMapManager; }
        }

        /// <summary>
        /// Besides storing the manager, this subscribes to active-map changes and passes the
        /// manager to the toolbox handler, which needs it to show and clear preview graphics.
        /// </summary>
        public virtual void SetMapManager(MapManager MapManager)
        {
            _TargetMapManager = MapManager;
            _TargetMapManager.OnActiveMapChanged += MapManager_OnActiveMapChanged;
            _ToolboxHandler.SetMapManager(MapManager);
        }

        /// <summary>
        /// Preview graphics belong to the map that was active when they were drawn, so they are
        /// cleared whenever the active map switches.
        /// </summary>
        void MapManager_OnActiveMapChanged(object sender, MapManagerMapChangedEventArgs e)
        {
            ToolboxHandler.ClearGraphicLayer();
        }

        public MapDrawManager TargetMapDrawManager
        {
            get { return _TargetMapDrawManager; }
        }

        public virtual void SetMapDrawManager(MapDrawManager MapDrawManager)
        {
            _TargetMapDrawManager = MapDrawManager;
        }

        private MapManager _TargetMapManager;
        private MapDrawManager _TargetMapDrawManager;

        /// <summary>
        /// Blank text is not saved; the current picker decides the file extension.
        /// </summary>
        private void SaveContentToFile()
        {
            if (!string.IsNullOrWhiteSpace(GeomDesc))
            {
                FileIOManager.SaveContentToFile(GeomDesc, CurrentGeometryPicker.FileExtension);
            }
        }

        /// <summary>
        /// A null result leaves GeomDesc unchanged; any other result, even an empty string,
        /// replaces the text.
        /// </summary>
        private void LoadContentFromFile()
        {
            string content = FileIOManager.LoadContentFromFile(CurrentGeometryPicker.FileExtension);
            if (content != null)
            {
                GeomDesc = content;
            }
        }
    }
}
