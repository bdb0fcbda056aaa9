/*
 * Hides a set of layers for a while and later shows again only those recorded as visible. Callers
 * register layers first, call DisableVisibility to hide both lists, and then call SetVisibility to
 * restore them. Layers added through AddXLayer are hidden and stay hidden, because SetVisibility
 * skips anything in XLayers.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Client;

namespace Solvelin.WebGIS.Kernel.Map.LayerManager
{
    /// <summary>
    /// 圖層可視性管理器
    /// </summary>
    internal class LayerVisibilityManager
    {
        List<Layer> XLayers = new List<Layer>();
        List<Layer> VisibleLayers = new List<Layer>();

        /// <summary>
        /// 初始化
        /// </summary>
        internal LayerVisibilityManager()
        {
        }

        /// <summary>
        /// 新增 xLayer
        /// </summary>
        /// <param name="Layer">圖層</param>
        internal void AddXLayer(Layer Layer)
        {
            XLayers.Add(Layer);
        }


        /// <summary>
        /// 新增圖層
        /// </summary>
        /// <param name="Layer">圖層</param>
        internal void AddLayer(Layer Layer)
        {
            // Only layers that are visible when registered get restored later, so a layer that was
            // already hidden stays hidden.
            if (Layer.Visible)
            {
                VisibleLayers.Add(Layer);
            }
        }


        /// <summary>
        /// 新增圖層
        /// </summary>
        /// <param name="Layer">圖層</param>
        internal void AddNewLayer(Layer Layer)
        {
            // Unlike AddLayer, this records the layer whatever its current visibility, so
            // SetVisibility will show it.
            VisibleLayers.Add(Layer);
        }


        /// <summary>
        /// 關閉圖層可視性
        /// </summary>
        internal void DisableVisibility()
        {
            // 針對 xLayers，暫時把可見性設定為 false
            foreach (Layer x in XLayers)
            {
                x.Visible = false;
            }
            foreach (Layer x in VisibleLayers)
            {
                x.Visible = false;
            }
        }


        /// <summary>
        /// 設定可視性
        /// </summary>
        internal void SetVisibility()
        {
            foreach (Layer x in VisibleLayers)
            {
                // A layer that is in both lists stays hidden, because XLayers takes precedence.
                if (!XLayers.Contains(x))
                {
                    x.Visible = true;
                }
            }
        }


    }



}
