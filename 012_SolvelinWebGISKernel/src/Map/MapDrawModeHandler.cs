/*
 * Applies a sketch mode to a Draw object, deferring the change until the map has loaded when the
 * map has no width yet. The requested mode is stored first so that the deferred handler applies it
 * later.
 */
using System.Windows;

using ESRI.ArcGIS.Client;

namespace Solvelin.WebGIS.Kernel.Map
{
    public class MapDrawModeHandler
    {
        ESRI.ArcGIS.Client.Map _Map;
        Draw _Draw;
        DrawMode _DrawMode;

        /// <summary>
        /// A null Draw leaves both fields null, and SetMapDrawMode then does nothing.
        /// </summary>
        public MapDrawModeHandler(Draw cDraw)
        {
            if (cDraw != null)
            {
                _Map = cDraw.Map;
                _Draw = cDraw;
            }
        }

        public void SetMapDrawMode(DrawMode cMode)
        {
            if (_Draw == null)
                return;

            _DrawMode = cMode;

            // A width of zero is taken to mean the map is not laid out yet.
            if (_Map.ActualWidth == 0)
            {
                _Map.Loaded -= Map_Loaded;
                _Map.SizeChanged -= Map_SizeChanged;
                _Map.Loaded += Map_Loaded;
                _Map.SizeChanged += Map_SizeChanged;
            }
            else
            {
                SetMode();
            }
        }

        void Map_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes so that the mode is applied only on the first Loaded or SizeChanged event.
            _Map.Loaded -= Map_Loaded;
            _Map.SizeChanged -= Map_SizeChanged;
            SetMode();
        }

        void Map_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_Map.ActualWidth == 0)
                return;

            Map_Loaded(sender, e);
        }

        void SetMode()
        {
            _Draw.DrawMode = _DrawMode;
        }
    }
}
