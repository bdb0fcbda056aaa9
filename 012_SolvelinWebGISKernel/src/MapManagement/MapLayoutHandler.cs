/*
 * Waits for the active map control's layout to settle, then calls back once with the original
 * change arguments. Run subscribes to LayoutUpdated and also makes one pass at once if the control
 * already has a width. Each pass with a positive width compares the size with the one stored from
 * the previous pass. When two consecutive passes report the same size it unsubscribes and runs the
 * callback. A null active map means nothing is subscribed and no callback runs.
 */
using Solvelin.WebGIS.Kernel.Map;
using System;
using System.Windows;

namespace Solvelin.WebGIS.Kernel.MapManagement
{
    internal class MapLayoutHandler
    {
        private double _tmpWidth;
        private double _tmpHeight;
        private MapManagerMapChangedEventArgs _Args;
        private MapProxy _Map;

        private Action<MapManagerMapChangedEventArgs> _LayoutUpdatedCallback;

        public MapLayoutHandler(MapManagerMapChangedEventArgs cArgs, Action<MapManagerMapChangedEventArgs> cLayoutUpdatedCallback)
        {
            _Args = cArgs; 
            _Map = cArgs.ActiveMap;
            _LayoutUpdatedCallback = cLayoutUpdatedCallback;
        }

        public void Run()
        {
            if (_Map != null)
            {
                _Map.Map.LayoutUpdated += Map_LayoutUpdated;
                if (_Map.Map.ActualWidth > 0)
                {
                    Map_LayoutUpdated(_Map.Map, null);
                }
            }
        }

        private void Map_LayoutUpdated(object sender, EventArgs e)
        {
            if (_Map.Map.ActualWidth > 0)
            {
                // The stored size starts at 0 by 0 and only positive widths are compared, so the
                // first pass never matches: e.g. a pass at 800 by 600 stores it, and the next pass
                // at 800 by 600 fires; a pass at 820 by 600 would store that instead and wait
                // again.
                if (_Map.Map.ActualWidth == _tmpWidth && _Map.Map.ActualHeight == _tmpHeight)
                {
                    // Unsubscribing before the callback stops later layout passes from firing it a
                    // second time.
                    _Map.Map.LayoutUpdated -= Map_LayoutUpdated;
                    RunCallback();
                }

                _tmpWidth = _Map.Map.ActualWidth;
                _tmpHeight = _Map.Map.ActualHeight;
            }
        }

        private void RunCallback()
        {
            if (_LayoutUpdatedCallback != null)
            {
                _LayoutUpdatedCallback(_Args);
            }
        }
    }
}
