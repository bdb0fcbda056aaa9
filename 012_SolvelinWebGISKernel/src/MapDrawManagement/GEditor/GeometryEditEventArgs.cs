using System;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Kernel.MapDrawManagement.GEditor
{
    /// <summary>
    /// 圖徵重新計算完成的事件引數
    /// </summary>
    public class GeometryEditEventArgs
    {
        /// <summary>
        /// 被處理的圖徵
        /// </summary>
        public Graphic Graphic { get; private set; }
        /// <summary>
        /// 新座標組
        /// </summary>
        public MapPoint[] NewItems { get; private set; }
        /// <summary>
        /// 舊座標組
        /// </summary>
        public MapPoint[] OldItems { get; private set; }
        /// <summary>
        /// 圖徵動作
        /// </summary>
        public GEditorAction Action { get; private set; }
        /// <summary>
        /// 圖徵形狀是否有變更
        /// </summary>
        public bool GeometryChanged { get; private set; }
        /// <summary>
        /// 圖徵重新計算完成的事件引數
        /// </summary>
        /// <param name="g">被處理的圖徵</param>
        /// <param name="newItem">新座標</param>
        /// <param name="oldItem">舊座標</param>
        /// <param name="action">圖徵動作</param>
        /// <param name="geometryChanged">圖徵形狀是否有變更</param>
        internal GeometryEditEventArgs(Graphic g, MapPoint newItem, MapPoint oldItem, GEditorAction action, bool geometryChanged) :
            this(g, newItem == null ? null : new MapPoint[] { newItem }, oldItem == null ? null : new MapPoint[] { oldItem }, action, geometryChanged) { }
        /// <summary>
        /// 圖徵重新計算完成的事件引數
        /// </summary>
        /// <param name="g">被處理的圖徵</param>
        /// <param name="newItems">新座標組</param>
        /// <param name="oldItems">舊座標組</param>
        /// <param name="action">圖徵動作</param>
        /// <param name="geometryChanged">圖徵形狀是否有變更</param>
        internal GeometryEditEventArgs(Graphic g, MapPoint[] newItems, MapPoint[] oldItems, GEditorAction action, bool geometryChanged)
        {
            Graphic = g;
            NewItems = newItems;
            OldItems = oldItems;
            Action = action;
            GeometryChanged = geometryChanged;
        }
    }
}
