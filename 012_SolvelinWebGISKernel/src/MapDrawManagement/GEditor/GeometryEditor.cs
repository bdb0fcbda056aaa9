/*
 * Edits the vertices of one graphic at a time by listening to mouse events on an ESRI map and
 * changing the graphic's point collections in place. StartEditing records the map, layer and
 * graphic, subscribes the three mouse handlers and draws one handle per vertex. StopEditing
 * unsubscribes, removes the handles and clears that state, so the other members need an active
 * session between the two calls. A press either picks the nearest vertex within a pixel tolerance,
 * to drag or remove it, or, with Ctrl held, inserts a vertex on a nearby segment. Each finished
 * drag, removal or insertion rebuilds the handles and passes a GeometryEditEventArgs to the
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Colors = System.Windows.Media.Colors;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Symbols;

namespace Solvelin.WebGIS.Kernel.MapDrawManagement.GEditor
{
    /// <summary>
    /// 圖徵頂點編輯器: shows the vertices of a graphic as handles in its layer; a handle dragged
    /// moves its vertex, a double click on a handle removes it, a click on a segment with Ctrl
    /// inserts a vertex there. Each change goes to the callback.
    /// </summary>
    internal class GeometryEditor
    {
        /// <summary>
        /// Pick tolerance in screen pixels.
        /// </summary>
        private const double Tolerance = 6;

        /// <summary>
        /// One symbol object shared by all handles of every editor instance.
        /// </summary>
        private static readonly Symbol HandleSymbol = new SimpleMarkerSymbol()
        {
            Color = new SolidColorBrush(Colors.White),
            Size = 8,
            Style = SimpleMarkerSymbol.SimpleMarkerStyle.Square
        };

        /// <summary>
        /// May be null; Notify then reports nothing.
        /// </summary>
        private readonly Action<GeometryEditEventArgs> _Callback;
        /// <summary>
        /// The handle graphics this editor added to _Layer, kept so that exactly those can be
        /// removed again.
        /// </summary>
        private readonly List<Graphic> _Handles = new List<Graphic>();
        private ESRI.ArcGIS.Client.Map _Map;
        private GraphicsLayer _Layer;
        /// <summary>
        /// The vertex being dragged. It is the same MapPoint object that sits in the geometry, so
        /// moving it changes the shape directly; it is null when no drag is under way.
        /// </summary>
        private MapPoint _Dragged;
        /// <summary>
        /// Copy of the dragged vertex's position at press time, needed because _Dragged itself gets
        /// moved.
        /// </summary>
        private MapPoint _DragStart;

        public GeometryEditor(Action<GeometryEditEventArgs> cCallback)
        {
            _Callback = cCallback;
        }

        public bool IsEnabled { get; private set; }

        /// <summary>
        /// Editing of the project's own drawings.
        /// </summary>
        public bool CustomEditing { get; set; }

        public Graphic CurrentGraphic { get; private set; }

        /// <summary>
        /// Ends any earlier session first, so its graphic gets EditCompleted before the new graphic
        /// gets EditStarted. With a null argument, or a graphic without geometry, the editor stays
        /// disabled and reports nothing.
        /// </summary>
        public void StartEditing(ESRI.ArcGIS.Client.Map cMap, GraphicsLayer cLayer, Graphic cGraphic)
        {
            StopEditing();
            if (cMap == null || cLayer == null || cGraphic == null || cGraphic.Geometry == null)
            {
                return;
            }
            _Map = cMap;
            _Layer = cLayer;
            CurrentGraphic = cGraphic;
            IsEnabled = true;
            _Map.MouseLeftButtonDown += Map_MouseLeftButtonDown;
            _Map.MouseMove += Map_MouseMove;
            _Map.MouseLeftButtonUp += Map_MouseLeftButtonUp;
            RefreshCurrentShape();
            Notify(null, null, GEditorAction.EditStarted, false);
        }

        /// <summary>
        /// Does nothing unless a session is active. IsEnabled is cleared before the callback runs,
        /// so a StopEditing called from inside the callback returns at once. EditCompleted is
        /// reported for the edited graphic before the session fields are cleared.
        /// </summary>
        public void StopEditing()
        {
            if (!IsEnabled)
            {
                return;
            }
            _Map.MouseLeftButtonDown -= Map_MouseLeftButtonDown;
            _Map.MouseMove -= Map_MouseMove;
            _Map.MouseLeftButtonUp -= Map_MouseLeftButtonUp;
            RemoveHandles();
            Graphic edited = CurrentGraphic;
            IsEnabled = false;
            _Dragged = null;
            Notify(edited, null, null, GEditorAction.EditCompleted, false);
            CurrentGraphic = null;
            _Map = null;
            _Layer = null;
        }

        /// <summary>
        /// Shows the handles again for the current shape of the graphic.
        /// </summary>
        public void RefreshCurrentShape()
        {
            // Needs an active session, because CurrentGraphic and _Layer are null outside
            // StartEditing and StopEditing. Old handles are removed first, so repeated calls never
            // leave duplicates.
            RemoveHandles();
            foreach (MapPoint vertex in Vertices(CurrentGraphic.Geometry))
            {
                var handle = new Graphic() { Geometry = vertex, Symbol = HandleSymbol };
                _Handles.Add(handle);
                _Layer.Graphics.Add(handle);
            }
        }

        private void RemoveHandles()
        {
            // _Layer is null outside a session; the list is cleared either way.
            if (_Layer != null)
            {
                foreach (Graphic handle in _Handles)
                {
                    _Layer.Graphics.Remove(handle);
                }
            }
            _Handles.Clear();
        }

        /// <summary>
        /// Polylines give their paths and polygons their rings; the points of a multipoint form one
        /// part. Other geometries, such as Envelope or MapPoint, have no parts, so no vertex can be
        /// removed from or inserted into them.
        /// </summary>
        private static IEnumerable<PointCollection> Parts(Geometry cGeometry)
        {
            if (cGeometry is Polyline) return ((Polyline)cGeometry).Paths;
            if (cGeometry is Polygon) return ((Polygon)cGeometry).Rings;
            if (cGeometry is MultiPoint) return new[] { ((MultiPoint)cGeometry).Points };
            return new PointCollection[0];
        }

        /// <summary>
        /// A single MapPoint is its own only vertex; any other geometry gives the points of all its
        /// parts in order. A ring's closing point is listed too, so it gets its own handle on top
        /// of the first point's handle.
        /// </summary>
        private static IEnumerable<MapPoint> Vertices(Geometry cGeometry)
        {
            if (cGeometry is MapPoint)
            {
                return new[] { (MapPoint)cGeometry };
            }
            return Parts(cGeometry).SelectMany(x => x);
        }

        /// <summary>
        /// Converts the 6-pixel tolerance into map units. For an extent 1200 units wide shown in
        /// 600 pixels, one pixel is 2 units and the distance is 12. Without an extent, or with zero
        /// width, it is 0, so only exact hits count.
        /// </summary>
        private double PickDistance
        {
            get { return _Map.Extent == null || _Map.ActualWidth <= 0 ? 0 : Tolerance * _Map.Extent.Width / _Map.ActualWidth; }
        }

        /// <summary>
        /// Returns the nearest vertex within PickDistance, or null. On equal distances the earlier
        /// vertex wins, because OrderBy is stable.
        /// </summary>
        private MapPoint FindVertex(MapPoint cAt)
        {
            double tol = PickDistance;
            return Vertices(CurrentGraphic.Geometry)
                .Where(v => Distance(v, cAt) <= tol)
                .OrderBy(v => Distance(v, cAt))
                .FirstOrDefault();
        }

        private static double Distance(MapPoint a, MapPoint b)
        {
            return Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        }

        private void Map_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A press that ScreenToMap cannot place on the map is ignored.
            MapPoint at = _Map.ScreenToMap(e.GetPosition(_Map));
            if (at == null)
            {
                return;
            }
            MapPoint vertex = FindVertex(at);
            // A double click removes the vertex. Its first click has already started a drag, which
            // ended on release as an unchanged VertexMoved. Handled presses are marked, so
            // routed-event handlers that skip handled events leave them alone.
            if (vertex != null && e.ClickCount > 1)
            {
                RemoveVertex(vertex);
                e.Handled = true;
            }
            else if (vertex != null)
            {
                _Dragged = vertex;
                _DragStart = vertex.Clone();
                e.Handled = true;
            }
            else if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control) && InsertVertex(at))
            {
                e.Handled = true;
            }
        }

        private void Map_MouseMove(object sender, MouseEventArgs e)
        {
            if (_Dragged == null)
            {
                return;
            }
            MapPoint at = _Map.ScreenToMap(e.GetPosition(_Map));
            if (at != null)
            {
                // Moves the geometry's own point, then assigns the same geometry again so the
                // graphic's Geometry setter runs for the changed shape. The handles are not
                // rebuilt until the button is released.
                _Dragged.X = at.X;
                _Dragged.Y = at.Y;
                CurrentGraphic.Geometry = CurrentGraphic.Geometry;
            }
        }

        private void Map_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_Dragged == null)
            {
                return;
            }
            // The drag ends before RefreshCurrentShape rebuilds the handles from the moved
            // geometry. A clone of the moved vertex is reported, because the original stays live
            // in the geometry; the changed flag is false when the button is released at the press
            // position.
            MapPoint moved = _Dragged;
            _Dragged = null;
            RefreshCurrentShape();
            Notify(moved.Clone(), _DragStart, GEditorAction.VertexMoved, moved.X != _DragStart.X || moved.Y != _DragStart.Y);
        }

        /// <summary>
        /// A path keeps at least two points, a ring four (closed triangle), a multipoint one.
        /// </summary>
        private void RemoveVertex(MapPoint cVertex)
        {
            Geometry geometry = CurrentGraphic.Geometry;
            // The part holding the vertex is found with Contains, and its minimum size depends on
            // the geometry type. A part already at its minimum, or a MapPoint geometry (which has
            // no parts), is left unchanged.
            PointCollection part = Parts(geometry).FirstOrDefault(p => p.Contains(cVertex));
            int minimum = geometry is Polygon ? 4 : geometry is Polyline ? 2 : 1;
            if (part == null || part.Count <= minimum)
            {
                return;
            }
            int index = part.IndexOf(cVertex);
            part.RemoveAt(index);
            // Example: ring A,B,C,D,A losing A at index 0 becomes B,C,D,A, and the last point is
            // then replaced by a copy of B, giving B,C,D,B.
            if (geometry is Polygon && (index == 0 || index == part.Count))
            {
                // the ring stays closed: its first and last points are the same
                part[part.Count - 1] = part[0].Clone();
            }
            CurrentGraphic.Geometry = geometry;
            RefreshCurrentShape();
            // The removed vertex is reported as the old point, with no new point.
            Notify(null, cVertex, GEditorAction.VertexRemoved, true);
        }

        private bool InsertVertex(MapPoint cAt)
        {
            double tol = PickDistance;
            // Multipoints are skipped, because their points form no segments.
            foreach (PointCollection part in Parts(CurrentGraphic.Geometry).Where(p => !(CurrentGraphic.Geometry is MultiPoint)))
            {
                // Each pair of neighbouring points forms a segment, and the first segment within
                // tolerance wins, not the nearest one. In a ring this includes the closing segment
                // back to the first point.
                for (int i = 1; i < part.Count; i++)
                {
                    if (SegmentDistance(part[i - 1], part[i], cAt) <= tol)
                    {
                        // The new vertex goes between part[i - 1] and part[i], at the click
                        // position, and keeps the click's spatial reference.
                        MapPoint vertex = new MapPoint(cAt.X, cAt.Y) { SpatialReference = cAt.SpatialReference };
                        part.Insert(i, vertex);
                        CurrentGraphic.Geometry = CurrentGraphic.Geometry;
                        RefreshCurrentShape();
                        Notify(vertex, null, GEditorAction.VertexAdded, true);
                        // Returning true lets the press handler mark the event handled.
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Distance from p to segment ab: p is projected onto the line through a and b, and t in
        /// [0, 1] clamps the result to the segment's ends. For a (0,0) and b (10,0), p (4,3) gives
        /// t 0.4, foot (4,0) and distance 3; p (15,0) clamps to t 1 and gives distance 5. A
        /// zero-length segment measures to a.
        /// </summary>
        private static double SegmentDistance(MapPoint a, MapPoint b, MapPoint p)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y;
            double len = dx * dx + dy * dy;
            double t = len == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len));
            return Distance(p, new MapPoint(a.X + t * dx, a.Y + t * dy));
        }

        /// <summary>
        /// Reports on the graphic under edit; the five-argument form lets StopEditing name the
        /// graphic explicitly.
        /// </summary>
        private void Notify(MapPoint cNew, MapPoint cOld, GEditorAction cAction, bool cChanged)
        {
            Notify(CurrentGraphic, cNew, cOld, cAction, cChanged);
        }

        private void Notify(Graphic cGraphic, MapPoint cNew, MapPoint cOld, GEditorAction cAction, bool cChanged)
        {
            if (_Callback != null)
            {
                _Callback(new GeometryEditEventArgs(cGraphic, cNew, cOld, cAction, cChanged));
            }
        }
    }
}
