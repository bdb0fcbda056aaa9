/*
 * Rebuilds one layer shown in the table of contents by creating a fresh proxy from the current one
 * and swapping it in once it initializes. Execute clones the TOC unit's service proxy through
 * MapLayerProxyFactory, copies its settings and starts initialization, and the outcome arrives
 * through the new proxy's events. On success the new proxy takes the old one's position in both
 * the proxy collection and the map's layer list. The old proxy then leaves the token registry, and
 * the new one gets its token and a scale visibility check. The completion callback runs on success
 * and on failure, each time with the new proxy.
 */
using Solvelin.WebGIS.Kernel.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ESRI.ArcGIS.Client;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.Map.Toc;

namespace Solvelin.WebGIS.Kernel.Map.LayerManager
{
    public class LayerRefreshManager
    {
        /// <summary>
        /// 執行完成
        /// </summary>
        Action<MapLayerProxy> _ExecuteCompleted;
        private ESRI.ArcGIS.Client.Map _Map;
        private ObservableCollection<MapLayerProxy> _Layers;
        private LayerTocUnit _LayerTocUnit;

        /// <summary>
        /// Holds the proxy being replaced; Execute sets it and the initialization handlers read it,
        /// so a second Execute before the first finishes overwrites it.
        /// </summary>
        private ServiceLayerProxy _xLayer;

        /// <summary>
        /// 圖層刷新器
        /// </summary>
        /// <param name="cMap">地圖</param>
        /// <param name="cLayers">圖層集合</param>
        /// <param name="cLayerTocUnit">目地重整圖層的 Toc 元素</param>
        /// <param name="cExecuteCompleted">執行完成時呼叫</param>
        public LayerRefreshManager(ESRI.ArcGIS.Client.Map cMap, ObservableCollection<MapLayerProxy> cLayers, LayerTocUnit cLayerTocUnit, Action<MapLayerProxy> cExecuteCompleted)
        {

            _Map = cMap;
            _Layers = cLayers;
            _LayerTocUnit = cLayerTocUnit;
            _ExecuteCompleted = cExecuteCompleted;

        }

        /// <summary>
        /// 執行
        /// </summary>
        public void Execute()
        {
            // With no TOC unit, nothing is started and the completion callback is never called.
            if (_LayerTocUnit != null)
            {
                _xLayer = _LayerTocUnit.Layer as ServiceLayerProxy;
                // Attributes are copied before Initialize so the new proxy starts with the old
                // one's proxy-URL and structured settings.
                MapLayerProxy cLayer = MapLayerProxyFactory.CreateLayerProxy((MapLayerProxy)_xLayer);
                cLayer.OnLayerInitialized += Layer_OnLayerInitialized;
                cLayer.OnLayerInitializationFailed += Layer_OnLayerInitializationFailed;
                SetLayerAttributes(cLayer);
                cLayer.Initialize();
            }
        }

        private void Layer_OnLayerInitializationFailed(MapLayerProxy sender, EventArgs e)
        {
            // On failure the old layer stays in the map and in the collection unchanged; only the
            // callback is told.
            if (_ExecuteCompleted != null)
            {
                _ExecuteCompleted(sender);
            }
        }


        private void Layer_OnLayerInitialized(MapLayerProxy sender, EventArgs e)
        {
           
           
            _LayerTocUnit.Layer = sender;
            // The index is read before removal so the new proxy can go back into the same slot.
            int cIndex = _Layers.IndexOf(_xLayer);
            _Layers.Remove(_xLayer);
            _Map.Layers.Remove(_xLayer.Layer);


            if (_xLayer is ISecuredLayerProxy)
            {
                LayerLifeTimeManager.UnregisterLayer ( ( ISecuredLayerProxy)_xLayer );
            }

            _Layers.Insert(cIndex, sender);
            // _Layers and _Map.Layers run in opposite order. Example: with three proxies,
            // replacing index 0 gives map index 3 - 0 - 1 = 2; after the removal the map list
            // holds two layers, so this appends at the top. Replacing index 2 gives map index 0.
            _Map.Layers.Insert(_Layers.Count - cIndex - 1, sender.Layer);


            // Runs after the old proxy is unregistered, so the registry ends up holding the new
            // proxy with the current token.
            LayerLifeTimeManager.CheckLayerToken(sender);


            // Evaluates visibility against the map's current scale before the callback runs.
            sender.CheckScaleVisiblity(_Map.Scale);
            


            if (_ExecuteCompleted != null)
            {
               _ExecuteCompleted(sender);
            }
        }


        /// <summary>
        /// 設置圖層屬性
        /// </summary>
        /// <param name="cLayer"></param>
        private void SetLayerAttributes(MapLayerProxy cLayer)
        {
            // Proxies that are not service proxies receive no copied settings.
            if (cLayer is ServiceLayerProxy)
            {
                ServiceLayerProxy xLayerProxy = (ServiceLayerProxy)cLayer;
                xLayerProxy.SetUseProxyURL(_xLayer.UseProxyUrl);

                // Mappings and sub-layer choices are copied only when both the old and the new
                // proxy are structured.
                if (cLayer is StructuredLayerProxy && _xLayer is StructuredLayerProxy)
                {
                    StructuredLayerProxy sxLayerProxy = (StructuredLayerProxy)_xLayer;
                    StructuredLayerProxy sTargetLayerProxy = (StructuredLayerProxy)cLayer;
                    sTargetLayerProxy.CopyrightMapping = sxLayerProxy.CopyrightMapping;
                    sTargetLayerProxy.MetadataMapping = sxLayerProxy.MetadataMapping;
                    sTargetLayerProxy.SubLayerNamesMapping = sxLayerProxy.SubLayerNamesMapping;
                    sTargetLayerProxy.DefaultShowSubLayers = sxLayerProxy.DefaultShowSubLayers ;
                    sTargetLayerProxy.CustomVisibleSubLayers = sxLayerProxy.CustomVisibleSubLayers;
                    sTargetLayerProxy.CustomFilteredSubLayers = sxLayerProxy.CustomFilteredSubLayers;
               }
            }
        }



    }
}
