/*
 * Collects sub-layer visibility changes and raises a signal once they have stopped arriving for
 * 500 ms. Each AddSubLayer stores the latest visibility for the sub-layer ID and restarts the
 * timer, so a burst of changes produces one OnTimeExpired. Example: changes at 0, 200 and 400 ms
 * raise the event at about 900 ms, with all three entries in SubLayers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
    public class LayerProxyRefreshUnit
    {
        private int _Tick = 500;

        /// <summary>
        /// 逾時事件
        /// </summary>
        internal event EventHandler OnTimeExpired;


        /// <summary>
        /// 子圖層群
        /// </summary>
        internal System.Collections.Generic.Dictionary<int, bool> SubLayers = new System.Collections.Generic.Dictionary<int, bool>();



        private DispatcherTimer _Timer;


        /// <summary>
        ///  新增子圖層
        /// </summary>
        /// <param name="SubLayer">子圖層參數</param>
        internal void AddSubLayer(SubLayer SubLayer)
        {

            // Later calls for the same ID overwrite the stored visibility, so the last value wins.
            if (SubLayers.ContainsKey(SubLayer.ID))
            {
                SubLayers[SubLayer.ID] = SubLayer.IsVisible;
            }
            else
            {
                SubLayers.Add(SubLayer.ID, SubLayer.IsVisible);
            }

            if (_Timer != null)
            {
                // Stopping the previous timer and starting a new one is what restarts the 500 ms
                // countdown on each change.
                _Timer.Stop();
            }

            _Timer = new DispatcherTimer();
            _Timer.Interval = TimeSpan.FromMilliseconds(_Tick);
            _Timer.Tick += MyTimerCallback;
            _Timer.Start();
        }

        /// <summary>
        /// 我的計時器回呼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyTimerCallback(object sender, EventArgs e)
        {
            ((DispatcherTimer)sender).Stop();
            // The timer was stopped just above, so this runs once per burst rather than every 500
            // ms; SubLayers is not cleared here.
            if (OnTimeExpired != null)
            {
                OnTimeExpired(this, new EventArgs());
            }
        }

      }
}
