using Solvelin.WebGIS.Kernel.Interfaces;
using System.Collections.Generic;
using System.Windows.Media;
using Solvelin.WebGIS.Kernel.GService.Result;
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WPFTools;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using Geometry = ESRI.ArcGIS.Client.Geometry.Geometry;
using ESRI.ArcGIS.Client.Symbols;

namespace Solvelin.WebGIS.Kernel.Editor
{
    /// <summary>
    /// Stará se o přidávání/update/mazání informací na serveru
    /// </summary>
    public class EditorUnitBase : ViewModelBase
    {
        // ** properties
        /// <summary>
        /// MapProxy z ArcGIS_Client
        /// </summary>
        public MapProxy Map { get; set; } 
        /// <summary>
        /// Jméno mapy, kterou editujeme
        /// </summary>
        public string MapName { get; set; }
        /// <summary>
        /// Vrstva, aktuální
        /// </summary>
        public MapLayerProxy MapLayer { get; set; }
        /// <summary>
        /// Jméno editovaného Layeru, zda se nejedná o RootLayer, což by asi nemělo nastávat
        /// </summary>
        public string LayerName { get; set; }
        /// <summary>
        /// Jaký typ geometrie obsahuje MapLayer
        /// </summary>
        private int _GeometryType;
        public int GeometryType
        {
            get { return _GeometryType; }
            set
            {
                _GeometryType = value;
                SetMapEditMode();
            }
        }
        /// <summary>
        /// Jestli jsou nějaké změny, pro potvrzení ukončení editace!? čili možnost save a cancel
        /// </summary>
        private bool _HasEdits;
        public bool HasEdits
        {
            get { return _HasEdits; }
            set
            {
                _HasEdits = value;
                NotifyPropertyChanged("HasEdits");
            }
        }
        // ** construktor

        public EditorUnitBase(MapProxy Map, MapLayerProxy MapLayer, string EditedLayerName)
        {
            this.Map = Map;
            this.MapLayer = MapLayer;
            this.LayerName = EditedLayerName;
            this.MapName = Map.MapName;
        }

        public virtual void SetEditStatus(TaskResult Result)
        {
        }

        public virtual void SetDeleteStatus(Graphic Graphic)
        {
        }
        #region BackupGraphics

        private List<Graphic> _GraphicBackup;

        protected List<Graphic> GraphicBackup
        {
            get { return _GraphicBackup; }
            set { _GraphicBackup = value; }
        }

        /// <summary>
        /// poté co, se přemaluje grafika, můžeme obnovit 
        /// </summary>
        public void BackupGraphics()
        {
            if (Map != null)
            {
                _GraphicBackup = new List<Graphic>();
                var GLEdit = Map.GLEdit;
                foreach (Graphic g in GLEdit.Graphics)
                {
                    _GraphicBackup.Add(g);
                }
                GLEdit.ClearGraphics();
            }
        }
        /// <summary>
        /// Vrací backapnuté graficky
        /// </summary>
        public void RestoreGraphics()
        {
            if (_GraphicBackup != null && Map != null)
            {
                var GLEdit = Map.GLEdit;
                GLEdit.ClearGraphics();
                foreach (Graphic graphic in _GraphicBackup)
                {
                    GLEdit.Graphics.Add(graphic);
                }
            }
        }

        #endregion

        #region SetSymbolToGraphic
        /// <summary>
        /// Appends the new graphic into the graphics layer with the standard symbol.
        /// 
        /// Přidá Graphic do View
        /// </summary>
        /// <param name="Graphic">The graphic.</param>
        public void ShowGraphic(Graphic Graphic)
        {
            if (Map != null)
            {
                var GLEdit = Map.GLEdit;
                if (Graphic != null)
                {
                    Graphic.Geometry.SpatialReference = Map.MapSpatialReference;
                    Graphic.Symbol = GetSymbol(Graphic.Geometry);
                    GLEdit.Graphics.Add(Graphic);
                }
            }
        }
        /// <summary>
        /// Vrac styl Symbolu pro daný geometrický tvar
        /// tj. Pokud máme line, tak vratí specifikaci symbolimy
        /// </summary>
        /// <param name="Geometry">The geometry.</param>
        /// <returns></returns>
        protected Symbol GetSymbol(Geometry Geometry)
        {
            Symbol symbol = null;
            if (Geometry is MapPoint)
            {
                symbol = CreateMarkerSymbol();
            }
            else if (Geometry is MultiPoint)
            {
                symbol = CreateMarkerSymbol();
            }
            else if (Geometry is Polyline)
            {
                symbol = CreateLineSymbol();
            }
            else if (Geometry is Polygon)
            {
                symbol = CreateFillSymbol();
            }
            else if (Geometry is Envelope)
            {
                symbol = CreateFillSymbol();
            }
            return symbol;
        }
        /// <summary>
        /// Creates the marker symbol.
        /// </summary>
        private Symbol CreateMarkerSymbol()
        {
            return new SimpleMarkerSymbol
            {
                Color = new SolidColorBrush(Color.FromArgb(255, 0, 0, 255)),
                Size = 10,
                Style = SimpleMarkerSymbol.SimpleMarkerStyle.Circle
            };
        }
        /// <summary>
        /// Creates the line symbol.
        /// </summary>
        private Symbol CreateLineSymbol()
        {
            return new SimpleLineSymbol
            {
                Color = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0)),
                Width = 3
            };
        }
        /// <summary>
        /// Creates the fill symbol.
        /// </summary>
        private Symbol CreateFillSymbol()
        {
            return new SimpleFillSymbol
            {
                Fill = new SolidColorBrush(Color.FromArgb(102, 255, 0, 255)),
                BorderBrush = new SolidColorBrush(Color.FromArgb(255, 170, 0, 255)),
                BorderThickness = 3
            };
        }
        #endregion

        private void SetMapEditMode()
        {
            var Geometry = GeometryType;
            MapDrawMode drawMode = MapDrawMode.None;
            switch (Geometry)
            {
                case 0:
                    drawMode = MapDrawMode.All;
                    break;
                case 1:
                    drawMode = MapDrawMode.Point;
                    break;
                case 8:
                    drawMode = MapDrawMode.MultiPoint;
                    break;
                case 3:
                case 13:
                    drawMode = MapDrawMode.Line;
                    break;
                case 5:
                case 15:
                    drawMode = MapDrawMode.Polygon;
                    break;
                default:
                    break;
            }
            if (Map != null)
            {
                Map.SetMapDrawMode(new MapDrawMode[] { drawMode });
            }
        }
    }
}
