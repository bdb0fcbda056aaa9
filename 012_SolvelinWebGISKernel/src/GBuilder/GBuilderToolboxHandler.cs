/*
 * Lets a toolbox switch point drawing on and off over whichever map the map manager reports as
 * active, then marks the clicked location and hands the geometry to a listener. SetMapManager must
 * run first, because each active-map change rebuilds the Draw object for the new map and reapplies
 * the current mode. Toolbox commands change the mode, which enables or disables the Draw. When a
 * drawing completes, the graphics layer is cleared, a picture marker is added and
 * DrawGraphicCompleted receives the geometry. Mode and _PreviousMode together let a repeated
 * toolbox event turn the active tool off.
 */
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.WebGIS.Kernel.Measurement;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Symbols;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Point = ESRI.ArcGIS.Client.Geometry.MapPoint;

namespace Solvelin.WebGIS.Kernel.GBuilder
{
    public class GBuilderToolboxHandler : ViewModelBase
    {
#region Předdefinované symboly

        /// <summary>
        /// Rebuilt for each active map, and null until the first active-map change after
        /// SetMapManager or while no map is active; enabling drawing then does nothing.
        /// </summary>
        private Draw _MapDraw;

        /// <summary>
        /// Receives a one-element array holding each drawn geometry; if it is left null, nobody is
        /// told.
        /// </summary>
        internal Action<IEnumerable<Geometry>> DrawGraphicCompleted;

        /// <summary>
        /// Shared picture marker given to every point drawn in DrawPoint mode.
        /// </summary>
        private PictureMarkerSymbol _PictureSymbol;

#endregion

#region Aktuální mód prvku Mode

        private GBuilderDrawMode _Mode;
        /// <summary>
        /// Mode recorded before the last change; ToolBoxEvent compares it with Mode to decide
        /// whether to reset.
        /// </summary>
        private GBuilderDrawMode _PreviousMode;
        /// <summary>
        /// Aktuální vybraný nástroj, nebo GBuilderDrawMode.Default pokud není nic zvoleno
        /// </summary>
        public GBuilderDrawMode Mode
        {
            private set 
            { 
                _Mode = value; 
                NotifyPropertyChanged("Mode"); 
            }
            get { return _Mode; }
        }
#endregion

        private MapManager _TargetMapManager;

        /// <summary>
        /// Null until SetMapManager is called, so every use below checks it first.
        /// </summary>
        private Solvelin.WebGIS.Kernel.Map.MapProxy CurrentMap
        {
            get
            {
                if (_TargetMapManager != null)
                    return _TargetMapManager.ActiveMap;
                else
                    return null;
            }
        }

        public ICommand ToolBoxCMDCommand { get; set; }
        private void ToolBoxCMD(object Param)
        {
            // Unknown parameter strings fall through and do nothing; Param must not be null, since
            // ToString is called on it.
            switch (Param.ToString())
            {
                case "DrawPoint":
                    SetMode(GBuilderDrawMode.DrawPoint);
                    break;
                case "Reset":
                    ResetCurrentMode();
                    break;
            }
        }

        private bool ToolBoxCMDCanExecute(object Param)
        {
            return true;
        }

        public Solvelin.WPFTools.Commands.RelayCommand ToolBoxEventCommand { get; set; }
        private void ToolBoxEvent()
        {
            // SetMode leaves _PreviousMode equal to the new mode, so the first event after
            // choosing a tool finds them equal and resets. Trace: SetMode(DrawPoint) sets both to
            // DrawPoint, and this event then calls ResetCurrentMode and stores Default.
            if (_PreviousMode == Mode)
                ResetCurrentMode();

            _PreviousMode = Mode;
        }

        public GBuilderToolboxHandler()
        {
            ToolBoxCMDCommand = new GeneralCommand(ToolBoxCMD, ToolBoxCMDCanExecute);
            ToolBoxEventCommand = new RelayCommand(ToolBoxEvent);

            CreateSymbol();
        }

        /// <summary>
        /// Inicializuje symboly pro zobrazení grafických objektů
        /// </summary>
        private void CreateSymbol()
        {
            // FullName starts with the simple assembly name before the first comma, so an assembly
            // named X yields /X;component/Img/GBuilderSpot.png, which loads the image from this
            // assembly's resources.
            string AssemblyName = Assembly.GetExecutingAssembly().FullName.Split(',')[0].Trim();
            Uri LogoPath = new Uri(string.Format("/{0};component/Img/GBuilderSpot.png", AssemblyName), UriKind.Relative);
            _PictureSymbol = new PictureMarkerSymbol() { Source = new BitmapImage(LogoPath), Width = 25, Height = 25 };
            // Offsets of 13 on a 25-pixel image are about half its size, so the marker's centre
            // sits near the clicked point.
            _PictureSymbol.OffsetX= 13;
            _PictureSymbol.OffsetY = 13;
        }

        /// <summary>
        /// Nastaví mód a inicializuje ho
        /// </summary>
        /// <param name="Mode">Mód</param>
        internal void SetMode(GBuilderDrawMode Mode)
        {
            this.Mode = Mode;
            // The property is set before refreshing so that RefreshCurrentMode switches on the new
            // value; UpdateCurrentMode then records it again, and _PreviousMode ends equal to
            // Mode.
            RefreshCurrentMode();
        }

        /// <summary>
        /// Aktualizuje mód
        /// </summary>
        private void RefreshCurrentMode()
        {
            switch (Mode)
            {
                case GBuilderDrawMode.Default:
                    // Default turns drawing off; UpdateCurrentMode below then sets Default a
                    // second time, which changes nothing.
                    ResetCurrentMode();
                    break;
                case GBuilderDrawMode.DrawPoint:
                    UpdateMapDrawMode(true, DrawMode.Point);
                    break;
            }
            UpdateCurrentMode(Mode);
        }

        /// <summary>
        /// Resetuje aktuální mód
        /// </summary>
        private void ResetCurrentMode()
        {
            UpdateCurrentMode(GBuilderDrawMode.Default);
            UpdateMapDrawMode(false, DrawMode.None);
        }

        /// <summary>
        /// Aktualizuje vše spojené s aktuálním módem
        /// </summary>
        private void UpdateCurrentMode(GBuilderDrawMode Mode)
        {
            _PreviousMode = this.Mode;
            this.Mode = Mode;
        }

        /// <summary>
        /// Vytvoří MapDraw pro aktuální mapu
        /// </summary>
        private void SetMapDraw()
        {
            // Cleared first so that, when no map is active, the Draw of the previous map is no
            // longer used; the null check on _MapDraw after this always passes.
            if (_MapDraw != null)
            {
                _MapDraw.IsEnabled = false;
                _MapDraw.DrawComplete -= MapDraw_DrawComplete;
            }
            _MapDraw = null;
            if (CurrentMap != null && _MapDraw == null)
            {
                _MapDraw = new Draw(CurrentMap.Map);
                _MapDraw.DrawComplete += MapDraw_DrawComplete;
                _MapDraw.FillSymbol = MapToolsSymbols.DefaultFillSymbol;
                _MapDraw.LineSymbol = MapToolsSymbols.DefaultLineSymbol;
            }
            // Reapplies the current mode, so a tool chosen on the previous map stays active on the
            // new one.
            RefreshCurrentMode();
        }

        /// <summary>
        /// Nastavuje na Map Draw stav Enable a DrawMode
        /// </summary>
        /// <param name="EnableDraw">Povolí kreslení do mapy</param>
        internal void UpdateMapDrawMode(bool EnableDraw, DrawMode DrawMode)
        {
            EnableMapDraw(EnableDraw);
            MapDrawSetMode(DrawMode);
        }

        /// <summary>
        /// Povolí nebo zakáže MapDraw
        /// </summary>
        /// <param name="Enable">Povolí kreslení do mapy</param>
        private void EnableMapDraw(bool Enable)
        {
            bool CanEnableMapDraw = false;
            // Drawing is enabled only when the map holds a theme layer; otherwise a request to
            // enable turns into disabling.
            if (CurrentMap != null && CurrentMap.MapContainsThemeLayer())
                CanEnableMapDraw = Enable;

            if (_MapDraw != null)
                _MapDraw.IsEnabled = CanEnableMapDraw;
        }

        /// <summary>
        /// Nastaví aktuální režim pro Map Draw
        /// </summary>
        private void MapDrawSetMode(DrawMode Mode)
        {
            // A new handler wraps the current Draw on each call, so it acts on the Draw built for
            // the active map.
            MapDrawModeHandler MapDrawHandler = new MapDrawModeHandler(_MapDraw);
            MapDrawHandler.SetMapDrawMode(Mode);
        }

        /// <summary>
        /// Akce po úspěšném nakreslení objektu do mapy
        /// </summary>
        private void MapDraw_DrawComplete(object sender, ESRI.ArcGIS.Client.DrawEventArgs e)
        {
            Geometry UserPopupGeometry = e.Geometry;

            // Geometries completed while drawing is disabled are ignored.
            if (_MapDraw != null && _MapDraw.IsEnabled)
                DrawFeature(UserPopupGeometry);
        }

        public void DrawFeature(Geometry UserGeometry)
        {
            // Only one drawn graphic stays on the layer, because anything shown earlier is removed
            // first.
            ClearGraphicLayer();

            Symbol CurrentSymbol = null;
            GBuilderGraphic Gr = null;

            // Only DrawPoint has a symbol; in any other mode the graphic is added with a null
            // symbol.
            switch (Mode)
            {
                case GBuilderDrawMode.DrawPoint:
                    CurrentSymbol = _PictureSymbol;
                    break;
            }

            Gr = new GBuilderGraphic() { Geometry = UserGeometry };
            Gr.Symbol = CurrentSymbol;
            ShowGraphic(Gr);

            if (DrawGraphicCompleted != null)
                DrawGraphicCompleted(new Geometry[] { UserGeometry });

        }

        public void ShowGraphic(GBuilderGraphic Gr)
        {
            if (CurrentMap != null)
                CurrentMap.GLInfo.Graphics.Add(Gr);
        }

        internal void ClearGraphicLayer()
        {
            if (CurrentMap != null && CurrentMap.GLInfo != null)
                foreach (Graphic item in CurrentMap.GLInfo.Graphics.ToArray())
                {
                    CurrentMap.GLInfo.Graphics.Remove(item);
                }
        }


        public void SetMapManager(MapManager MapManager)
        {
            // Detaches from the previous manager, so its map changes no longer rebuild the Draw
            // here.
            if (_TargetMapManager != null)
                _TargetMapManager.OnActiveMapChanged -= MapManager_OnActiveMapChanged;

            _TargetMapManager = MapManager;

            _TargetMapManager.OnActiveMapChanged += MapManager_OnActiveMapChanged;
        }

        private void MapManager_OnActiveMapChanged(object sender, MapManagerEventArgs e)
        {
            SetMapDraw();

        }
    }
}
