/*
 * Wraps one Draw object for a map and routes its begin and complete events to callbacks set per
 * mode. Each SetMode overload ends in a private SetMode that replaces all three callbacks
 * together. That method also sets the sketch mode through MapDrawModeHandler and enables the Draw
 * only for modes other than None. Application draw modes are translated to ArcGIS draw modes, and
 * their finished geometry is delivered as well-known text. Default line and fill symbols are
 * applied on construction and again on reset.
 */
using System;
using System.Collections.Generic;

using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Symbols;
using ESRI.ArcGIS.Client.Geometry;

using Solvelin.WebGIS.Kernel.Interfaces;
using Solvelin.WebGIS.Kernel.Map.Graphics;
using Solvelin.WebGIS.Kernel.GService.NTS;

namespace Solvelin.WebGIS.Kernel.Map
{
    public class MapDrawProxy
    {
        public Action DrawBegin { get; private set; }
        public Action<DrawEventArgs> DrawComplete { get; private set; }
        public Action<IList<string>> CustomDrawComplete { get; private set; }
        public DrawMode DrawMode { get { return MapDraw.DrawMode; } }

        public MapDrawMode[] CurrentMapDrawMode
        {
            get { return _CurrentDrawMode; }
            set { _CurrentDrawMode = value; }
        }
        MapDrawMode[] _CurrentDrawMode = new MapDrawMode[1];

        public Draw MapDraw { get; private set; }

        public MapDrawProxy(ESRI.ArcGIS.Client.Map cMap)
        {
            // Events are wired once here; later mode changes only swap the callbacks they invoke.
            MapDraw = new Draw(cMap);
            MapDraw.DrawBegin += MapDraw_DrawBegin;
            MapDraw.DrawComplete += MapDraw_DrawComplete;

            SetSymbols();
        }


        public void SetMode(DrawMode cMode, Action<DrawEventArgs> cDrawComplete)
        {
            SetMode(cMode, null, cDrawComplete);
        }
        public void SetMode(MapDrawMode cMode, Action<IList<string>> cDrawComplete)
        {
            SetMode(cMode, null, cDrawComplete);
        }

        public void SetMode(DrawMode cMode, Action cDrawBegin, Action<DrawEventArgs> cDrawComplete)
        {
            SetMode(cMode, cDrawBegin, cDrawComplete, null);
        }
        /// <summary>
        /// OriPolyline is drawn like Polyline, and any value not listed leaves DrawMode.None, which
        /// disables drawing.
        /// </summary>
        public void SetMode(MapDrawMode cMode, Action cDrawBegin, Action<IList<string>> cDrawComplete)
        {
            DrawMode draw_mode = DrawMode.None;
            switch (cMode)
            {
                case MapDrawMode.Point:
                    draw_mode = DrawMode.Point;
                    break;
                case MapDrawMode.Polyline:
                case MapDrawMode.OriPolyline:
                    draw_mode = DrawMode.Polyline;
                    break;
                case MapDrawMode.Freehand:
                    draw_mode = DrawMode.Freehand;
                    break;
                case MapDrawMode.Polygon:
                    draw_mode = DrawMode.Polygon;
                    break;
                case MapDrawMode.Box:
                    draw_mode = DrawMode.Rectangle;
                    break;
                case MapDrawMode.Circle:
                    draw_mode = DrawMode.Circle;
                    break;
                case MapDrawMode.Ellipse:
                    draw_mode = DrawMode.Ellipse;
                    break;
            }

            // The DrawEventArgs callback is passed as null, so only the text callback fires on
            // completion.
            SetMode(draw_mode, cDrawBegin, null, cDrawComplete);
        }
        /// <summary>
        /// Every call overwrites all callbacks, so any callback that is not passed is cleared.
        /// </summary>
        void SetMode(DrawMode cMode, 
                                Action cDrawBegin, 
                                Action<DrawEventArgs> cDrawComplete, 
                                Action<IList<string>> cCustomDrawComplete)
        {
            SetDrawMode(cMode);
            DrawBegin = cDrawBegin;
            DrawComplete = cDrawComplete;
            CustomDrawComplete = cCustomDrawComplete;

            // IsEnabled is set immediately, even when the mode itself waits for the map to load.
            MapDraw.IsEnabled = cMode != DrawMode.None;
        }

        public void SetSymbols()
        {
            SetSymbols((LineSymbol)MapGraphicSymbols.DefaultLineSymbol, (FillSymbol)MapGraphicSymbols.DefaultFillSymbol);
        }
        
        /// <summary>
        /// A null symbol falls back to the matching default rather than being assigned.
        /// </summary>
        public void SetSymbols(LineSymbol cLineSymbol, FillSymbol cFillSymbol)
        {
            MapDraw.LineSymbol = cLineSymbol == null ? (LineSymbol)MapGraphicSymbols.DefaultLineSymbol : cLineSymbol;
            MapDraw.FillSymbol = cFillSymbol == null ? (FillSymbol)MapGraphicSymbols.DefaultFillSymbol : cFillSymbol;
        }

        /// <summary>
        /// Copies another proxy's mode and its begin and complete callbacks; its well-known-text
        /// callback is not copied, so it is cleared here.
        /// </summary>
        public void SetMode(MapDrawProxy cProxy)
        {
            SetMode(cProxy.DrawMode, cProxy.DrawBegin, cProxy.DrawComplete);
        }

        public void ResetMode()
        {
            // Clears the mode and all callbacks, then restores the default symbols.
            SetMode(DrawMode.None, null, null, null);
            SetSymbols();
        }
        
        void MapDraw_DrawBegin(object sender, EventArgs e)
        {
            if (DrawBegin != null)
                DrawBegin();
        }

        /// <summary>
        /// When both callbacks are set, the DrawEventArgs callback runs before the text callback.
        /// </summary>
        void MapDraw_DrawComplete(object sender, DrawEventArgs e)
        {
            if (DrawComplete != null)
                DrawComplete(e);
            if (CustomDrawComplete != null)
            {
                // The list always holds exactly one entry: the drawn geometry converted to
                // NetTopologySuite and written as well-known text.
                CustomDrawComplete(new List<string>()
                {
                    Solvelin.WebGIS.Kernel.GService.NTS.GeometryConverter.ToNTSGeometry(e.Geometry).AsText()
                });
            }
        }

        void SetDrawMode(DrawMode Mode)
        {
            // A new handler is created for each call; it reads the map from MapDraw.
            MapDrawModeHandler DrawMode_Handler = new MapDrawModeHandler(MapDraw);
            DrawMode_Handler.SetMapDrawMode(Mode);
        }
    }
}
