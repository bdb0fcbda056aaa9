/*
 * Manages the graphics in the map's edit layer (GLEdit) and reports every change through events.
 * Lookups go through Graphics, which yields an empty, detached collection when GLEdit is missing;
 * reads then return nothing and deletions do nothing. Selection lives on each Graphic's Selected
 * flag. The Mono methods change one graphic and raise its own event plus
 * OnGraphicsSelectionChanged. The multiple deletes loop over a snapshot list through
 * DeleteGraphicMono.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.Interfaces;

namespace Solvelin.WebGIS.Kernel.Map.Graphics
{
    /// <summary>
    /// Adds, selects and deletes the drawn graphics of a map, which lie in its edit layer.
    /// </summary>
    public class GraphicsManager
    {
        private readonly MapProxy _Map;

        public event EventHandler<MapGraphicEventArgs> OnGraphicRemoved;
        public event EventHandler<MapGraphicEventArgs> OnGraphicSelected;
        public event EventHandler<MapGraphicEventArgs> OnGraphicUnSelected;
        public event EventHandler OnGraphicUnSelectedAll;
        public event EventHandler<MapGraphicsSelectionChangedEventArgs> OnGraphicsSelectionChanged;

        public GraphicsManager(MapProxy cMap)
        {
            _Map = cMap;
        }

        private GraphicCollection Graphics
        {
            get { return _Map.GLEdit == null ? new GraphicCollection() : _Map.GLEdit.Graphics; }
        }

        public List<Graphic> AllGraphics
        {
            get { return Graphics.ToList(); }
        }

        public List<Graphic> SelectedGraphics
        {
            get { return Graphics.Where(x => x.Selected).ToList(); }
        }

        /// <summary>
        /// Draws the geometry as the map's draw mode allows (as it is, where no mode is set) and
        /// returns the graphics added.
        /// </summary>
        public List<Graphic> AddNewGraphic(Geometry cGeometry)
        {
            if (cGeometry == null || _Map.GLEdit == null)
                return new List<Graphic>();
            // A missing draw mode, an empty array, or an array of only None falls back to All; for
            // example {None, None} becomes {All}, while {None, Polygon} is passed on as it is.
            MapDrawMode[] modes = _Map.CurrentDrawMode == null || _Map.CurrentDrawMode.All(x => x == MapDrawMode.None)
                ? new[] { MapDrawMode.All } : _Map.CurrentDrawMode;
            List<Graphic> graphics = GraphicFactory.CreateGraphic(cGeometry, modes) ?? new List<Graphic>();
            foreach (Graphic g in graphics)
                _Map.GLEdit.Graphics.Add(g);
            return graphics;
        }

        /// <summary>
        /// The drawn graphics whose extent meets the extent of the geometry.
        /// </summary>
        public List<Graphic> GetGraphicByGeometry(Geometry cGeometry)
        {
            Envelope extent = cGeometry == null ? null : cGeometry.Extent;
            if (extent == null)
                return new List<Graphic>();
            // Extents are compared, not shapes: a point inside a polygon's bounding box but
            // outside the polygon still matches it.
            return Graphics.Where(x => x.Geometry != null && x.Geometry.Extent != null && x.Geometry.Extent.Intersects(extent)).ToList();
        }

        public void SelectGraphicMono(Graphic cGraphic)
        {
            // A graphic that is already selected is left alone, so no duplicate event is raised.
            if (cGraphic == null || cGraphic.Selected)
                return;
            cGraphic.Selected = true;
            OnGraphicSelected?.Invoke(this, new MapGraphicEventArgs() { Graphic = cGraphic });
            NotifyGraphicsSelectionChanged();
        }

        public void ClearGraphicSelectionMono(Graphic cGraphic)
        {
            if (cGraphic == null || !cGraphic.Selected)
                return;
            cGraphic.Selected = false;
            OnGraphicUnSelected?.Invoke(this, new MapGraphicEventArgs() { Graphic = cGraphic });
            NotifyGraphicsSelectionChanged();
        }

        public void ClearGraphicSelection()
        {
            // SelectedGraphics is a copied list, so changing Selected inside the loop is fine. No
            // per-graphic OnGraphicUnSelected is raised, and both events fire even when nothing
            // was selected.
            foreach (Graphic g in SelectedGraphics)
                g.Selected = false;
            OnGraphicUnSelectedAll?.Invoke(this, EventArgs.Empty);
            NotifyGraphicsSelectionChanged();
        }

        public void DeleteGraphicMono(Graphic cGraphic)
        {
            // Remove returns false for a graphic that is not in the layer, and then no event
            // fires. The removed graphic keeps its Selected flag, which decides whether a
            // selection change is reported.
            if (cGraphic != null && Graphics.Remove(cGraphic))
            {
                OnGraphicRemoved?.Invoke(this, new MapGraphicEventArgs() { Graphic = cGraphic });
                if (cGraphic.Selected)
                    NotifyGraphicsSelectionChanged();
            }
        }

        /// <summary>
        /// Deletes the selected graphics.
        /// </summary>
        public void DeleteGraphicMultiple()
        {
            // Each selected graphic removed raises its own OnGraphicsSelectionChanged, one per
            // graphic.
            foreach (Graphic g in SelectedGraphics)
                DeleteGraphicMono(g);
        }

        public void DeleteGraphicAll()
        {
            foreach (Graphic g in AllGraphics)
                DeleteGraphicMono(g);
        }

        public void NotifyGraphicsSelectionChanged()
        {
            // Each call builds a fresh list of the graphics selected at that moment.
            OnGraphicsSelectionChanged?.Invoke(this, new MapGraphicsSelectionChangedEventArgs() { SelectedGraphics = SelectedGraphics });
        }
    }
}
