/*
 * Starts initialization for a snapshot of layer proxies and then reports the whole group through
 * one completion event. Initialize walks the list once. Proxies that are already initialized go
 * straight to the success handler. The others get success and failure handlers attached before
 * their own Initialize is called, and an exception thrown by that call goes to the failure
 * handler. The completion event is raised as soon as the loop ends and carries the group list and
 * the initial-group flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ESRI.ArcGIS.Client;

using ESRI.ArcGIS.Client.Tasks;

using System.Windows;

using Solvelin.WebGIS.Kernel.Map.LayerProxy;

namespace Solvelin.WebGIS.Kernel.Map.LayerManager
{
    public class LayerInitGroup
    {
        /// <summary>
        /// 組圖層初始化完成事件
        /// </summary>
        public event  EventHandler<LayerInitGroupEventArgs> OnInitializationComplete;


        /// <summary>
        ///  是初始圖層群
        /// </summary>
        public bool IsInitialMapLayerGroup
        {
            get;
            internal set;
        }


        /// <summary>
        /// 圖層群
        /// </summary>
         public List<MapLayerProxy> MapLayerProxyList
        {
            get
            {
                return _MapLayerProxyList;
            }

        }

        private List<MapLayerProxy> _MapLayerProxyList;


        private List<MapLayerProxy> _FailedLayerProxyList = new List<MapLayerProxy>();

        /// <summary>
        /// 圖層分組初始化器
        /// </summary>
        /// <param name="cMapLayerProxyList">圖層群清單</param>
        public LayerInitGroup(IList<MapLayerProxy> cMapLayerProxyList)
        {

            // ToList copies the caller's list, so later changes to that list don't alter the
            // group; a null argument throws here.
            _MapLayerProxyList = cMapLayerProxyList.ToList();

        }


        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize()
        {
            foreach (MapLayerProxy x in _MapLayerProxyList)
            {
                if (x.Initialized)
                {
                    // Proxies that are already initialized are neither subscribed to nor
                    // initialized again.
                    Layer_Initialized(x, null);
                }
                else
                {
                    // Handlers are attached before Initialize, so a proxy that reports its result
                    // during the call is still seen.
                    x.OnLayerInitializationFailed += Layer_InitializationFailed;
                    x.OnLayerInitialized += Layer_Initialized;
                    try
                    {
                        x.Initialize();
                    }
                    catch (Exception e)
                    {
                        // An exception from Initialize is treated like a reported failure, so the
                        // proxy goes into the failed list and the loop moves on to the next proxy.
                        Layer_InitializationFailed(x, new EventArgs());
                    }

                }

            }


            // Raised once the loop has started every proxy, without waiting for the per-layer
            // events; receivers get the same list instance that MapLayerProxyList returns.
            if (OnInitializationComplete != null)
            {
                OnInitializationComplete(this, new LayerInitGroupEventArgs()
                {
                    MapLayerProxyList = this.MapLayerProxyList,
                    IsInitialMapLayerGroup = IsInitialMapLayerGroup
                });
            }

        }

        public void Layer_Initialized(MapLayerProxy sender, EventArgs e)
        {
        }


        private void Layer_InitializationFailed(MapLayerProxy sender, EventArgs e)
        {
            // Collects proxies whose initialization reported failure or threw during Initialize.
            _FailedLayerProxyList.Add(sender);
        }




    }



    /// <summary>
    /// 圖層組初始完成事件參數
    /// </summary>
    public class LayerInitGroupEventArgs : EventArgs
    {
        public System.Collections.Generic.List<MapLayerProxy> MapLayerProxyList { set; get; }

        /// <summary>
        ///是否為初始圖層群
        /// </summary>
        public bool IsInitialMapLayerGroup { set; get; }
    }

}
