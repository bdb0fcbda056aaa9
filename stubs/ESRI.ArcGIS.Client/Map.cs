// Stand-in for the Map control, Draw and Graphic of the ArcGIS Runtime SDK for WPF (not served by
// any registry): the map keeps its layers and extent and maps screen points to map points; it
// draws nothing.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Symbols;

[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.esri.com/arcgis/client/2009", "ESRI.ArcGIS.Client")]

namespace ESRI.ArcGIS.Client
{
    public class Map : Control
    {
        public Map()
        {
            Layers = new LayerCollection(this);
            Background = System.Windows.Media.Brushes.White;
        }

        private LayerCollection _Layers;
        /// <summary>The map's layers; a collection set here becomes the map's own.</summary>
        public LayerCollection Layers
        {
            get { return _Layers; }
            set
            {
                _Layers = value ?? new LayerCollection(this);
                _Layers.Owner = this;
                foreach (var layer in _Layers)
                    Attach(layer);
            }
        }

        /// <summary>
        /// Fixed at false in this stub; the real map reports true while wraparound is switched on
        /// and in effect for its spatial reference.
        /// </summary>
        public bool WrapAroundIsActive { get { return false; } }

        public event EventHandler<ExtentEventArgs> ExtentChanged;

        /// <summary>The stand-in loads no images: a layer is done (100 %) as soon as it is added.</summary>
        public event EventHandler<ProgressEventArgs> Progress;

        private Envelope _Extent;
        public Envelope Extent
        {
            get { return _Extent; }
            set
            {
                _Extent = value;
                ExtentChanged?.Invoke(this, new ExtentEventArgs() { NewExtent = value });
            }
        }

        public SpatialReference SpatialReference
        {
            get
            {
                return (Extent == null ? null : Extent.SpatialReference)
                    ?? Layers.Select(x => x.SpatialReference).FirstOrDefault(x => x != null);
            }
        }

        /// <summary>Map units a screen pixel stands for.</summary>
        public double Resolution
        {
            get { return Extent == null || ActualWidth <= 0 ? double.NaN : Math.Max(Extent.Width / ActualWidth, Extent.Height / Math.Max(ActualHeight, 1)); }
        }

        /// <summary>The scale at 96 dpi, the map units being metres.</summary>
        public double Scale
        {
            get { return Resolution * 96 / 0.0254; }
        }

        public MapPoint ScreenToMap(Point screenPoint)
        {
            if (Extent == null || ActualWidth <= 0 || ActualHeight <= 0)
                return null;
            var c = Extent.GetCenter();
            return new MapPoint(c.X + (screenPoint.X - ActualWidth / 2) * Resolution, c.Y - (screenPoint.Y - ActualHeight / 2) * Resolution) { SpatialReference = SpatialReference };
        }

        public void ZoomTo(Geometry.Geometry geometry)
        {
            var env = geometry == null ? null : geometry.Extent;
            if (env == null)
                return;
            if (env.Width == 0 && env.Height == 0)
            {
                PanTo(geometry);
                return;
            }
            env.SpatialReference = env.SpatialReference ?? SpatialReference;
            // The extent is replaced at once, so ExtentChanged fires straight away; the real map
            // animates the zoom over its ZoomDuration and raises ExtentChanging as it goes.
            Extent = env;
        }

        public void PanTo(Geometry.Geometry geometry)
        {
            var env = geometry == null ? null : geometry.Extent;
            if (env == null || Extent == null)
                return;
            var to = env.GetCenter();
            var from = Extent.GetCenter();
            double dx = to.X - from.X, dy = to.Y - from.Y;
            // The pan is also applied in one step here, while the real map animates it over its
            // PanDuration.
            Extent = new Envelope(Extent.XMin + dx, Extent.YMin + dy, Extent.XMax + dx, Extent.YMax + dy) { SpatialReference = Extent.SpatialReference };
        }

        public void MoveLayer(int oldIndex, int newIndex)
        {
            Layers.Move(oldIndex, newIndex);
        }

        /// <summary>A new layer learns its map and is initialised; the first extent comes from it.</summary>
        internal void Attach(Layer layer)
        {
            layer.Map = this;
            EventHandler<EventArgs> first = null;
            first = (s, e) =>
            {
                layer.Initialized -= first;
                if (Extent == null && layer.FullExtent != null)
                    Extent = layer.FullExtent.Clone();
            };
            if (layer.IsInitialized)
                first(layer, EventArgs.Empty);
            else
            {
                layer.Initialized += first;
                layer.Initialize();
            }
            if (Progress != null)
                Progress(this, new ProgressEventArgs() { Progress = 100 });
        }
    }

    public enum DrawMode
    {
        None, Point, Polyline, Polygon, Rectangle, Freehand, Arrow, Triangle, Ellipse, Circle, Extent
    }

    public class DrawEventArgs : EventArgs
    {
        public Geometry.Geometry Geometry { get; set; }
    }

    public class VertexAddedEventArgs : EventArgs
    {
        public MapPoint Vertex { get; set; }
        public DrawMode DrawMode { get; set; }
    }

    public class ExtentEventArgs : EventArgs
    {
        public Envelope NewExtent { get; set; }
    }

    public class ProgressEventArgs : EventArgs
    {
        public int Progress { get; set; }
    }

    /// <summary>
    /// Turns mouse clicks on a map into geometries: a point per click, vertices of a line or polygon
    /// until a double click, a box between press and release for the box-like modes.
    /// </summary>
    public class Draw
    {
        private readonly List<MapPoint> _Vertices = new List<MapPoint>();
        private MapPoint _Start;

        /// <summary>
        /// Only left button presses and releases are heard, and no sketch is drawn on the map, so
        /// LineSymbol and FillSymbol are never read; the real Draw shows the shape in progress with
        /// these symbols.
        /// </summary>
        public Draw(Map map)
        {
            Map = map;
            Map.MouseLeftButtonDown += Map_MouseLeftButtonDown;
            Map.MouseLeftButtonUp += Map_MouseLeftButtonUp;
        }

        public Map Map { get; private set; }
        public DrawMode DrawMode { get; set; }
        public LineSymbol LineSymbol { get; set; }
        public FillSymbol FillSymbol { get; set; }

        private bool _IsEnabled;
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                _IsEnabled = value;
                _Vertices.Clear();
                _Start = null;
            }
        }

        public event EventHandler DrawBegin;
        public event EventHandler<DrawEventArgs> DrawComplete;
        public event EventHandler<VertexAddedEventArgs> VertexAdded;

        private MapPoint At(MouseButtonEventArgs e)
        {
            return Map.ScreenToMap(e.GetPosition(Map));
        }

        private void Map_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!IsEnabled || DrawMode == DrawMode.None)
                return;
            var p = At(e);
            if (p == null)
                return;
            switch (DrawMode)
            {
                case DrawMode.Point:
                    Complete(p);
                    break;
                case DrawMode.Polyline:
                case DrawMode.Polygon:
                // Freehand is gathered click by click here, like a polyline ended by a double
                // click, whereas the real Draw traces it while the mouse is dragged.
                case DrawMode.Freehand:
                    if (_Vertices.Count == 0)
                        DrawBegin?.Invoke(this, EventArgs.Empty);
                    if (e.ClickCount > 1)
                    {
                        CompleteDraw();
                        return;
                    }
                    _Vertices.Add(p);
                    VertexAdded?.Invoke(this, new VertexAddedEventArgs() { Vertex = p, DrawMode = DrawMode });
                    break;
                default:
                    _Start = p;
                    DrawBegin?.Invoke(this, EventArgs.Empty);
                    break;
            }
        }

        private void Map_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsEnabled || _Start == null)
                return;
            var p = At(e);
            var start = _Start;
            _Start = null;
            if (p == null)
                return;
            var box = new Envelope(start, p) { SpatialReference = Map.SpatialReference };
            switch (DrawMode)
            {
                case DrawMode.Rectangle:
                case DrawMode.Extent:
                    Complete(box);
                    break;
                case DrawMode.Circle:
                case DrawMode.Ellipse:
                    Complete(Ring(start, Math.Abs(p.X - start.X), DrawMode == DrawMode.Circle ? Math.Abs(p.X - start.X) : Math.Abs(p.Y - start.Y)));
                    break;
                default:
                    // Arrow and Triangle both end here as the same triangle over the dragged box,
                    // apex at the middle of its top edge; the real Draw gives Arrow an
                    // arrow-shaped polygon.
                    Complete(new Polygon() { Rings = { new PointCollection(new[] { new MapPoint(box.XMin, box.YMin), new MapPoint(box.XMax, box.YMin), new MapPoint((box.XMin + box.XMax) / 2, box.YMax), new MapPoint(box.XMin, box.YMin) }) } });
                    break;
            }
        }

        private static Polygon Ring(MapPoint centre, double rx, double ry)
        {
            var ring = new PointCollection(Enumerable.Range(0, 61).Select(i => new MapPoint(centre.X + rx * Math.Cos(i * Math.PI / 30), centre.Y + ry * Math.Sin(i * Math.PI / 30))));
            return new Polygon() { Rings = { ring } };
        }

        /// <summary>Finishes the line or polygon drawn so far.</summary>
        public void CompleteDraw()
        {
            if (_Vertices.Count == 0)
                return;
            var points = new PointCollection(_Vertices);
            _Vertices.Clear();
            if (DrawMode == DrawMode.Polygon)
            {
                points.Add(points[0].Clone());
                Complete(new Polygon() { Rings = { points } });
            }
            else
                Complete(new Polyline() { Paths = { points } });
        }

        private void Complete(Geometry.Geometry geometry)
        {
            geometry.SpatialReference = geometry.SpatialReference ?? Map.SpatialReference;
            DrawComplete?.Invoke(this, new DrawEventArgs() { Geometry = geometry });
        }
    }

    public class Graphic : INotifyPropertyChanged
    {
        public Graphic()
        {
            Attributes = new Dictionary<string, object>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IDictionary<string, object> Attributes { get; private set; }
        public FrameworkElement MapTip { get; set; }

        private Geometry.Geometry _Geometry;
        public Geometry.Geometry Geometry
        {
            get { return _Geometry; }
            set { _Geometry = value; Notify("Geometry"); }
        }

        private Symbol _Symbol;
        public Symbol Symbol
        {
            get { return _Symbol; }
            set { _Symbol = value; Notify("Symbol"); }
        }

        private bool _Selected;
        public bool Selected
        {
            get { return _Selected; }
            set { _Selected = value; Notify("Selected"); }
        }

        private void Notify(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    public class GraphicCollection : System.Collections.ObjectModel.ObservableCollection<Graphic>
    {
    }

    public class GraphicMouseButtonEventArgs : EventArgs
    {
        public Graphic Graphic { get; set; }
        public bool Handled { get; set; }
    }
}
