/*
 * Defines internal event argument types that carry a feedback mode plus either marker graphics or
 * query output. Also holds the default marker, line and fill symbols for map queries. The symbols
 * are built once in the static constructor from two translucent orange colors. They are shared by
 * every user in the assembly, because only this class can replace them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client;

namespace Solvelin.WebGIS.Kernel.Query
{
    /// <summary>
    /// 回傳事件引數
    /// </summary>
    internal class FeedbackArgs : EventArgs
    {
        /// <summary>
        /// 回饋模式
        /// </summary>
        internal FeedbackMode FeedbackMode { set; get; }
    }

    /// <summary>
    /// 回饋事件引數
    /// </summary>
    internal class ParametersFeedbackArgs : FeedbackArgs
    {
        /// <summary>
        /// 頂點標記所用Graphic
        /// </summary>
        public List<Solvelin.WebGIS.Kernel.Map.Query.FeedbackGraphic> Graphics
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 回饋事件引數
    /// </summary>
    internal class OutputFeedbackArgs : FeedbackArgs
    {
        /// <summary>
        /// 查詢輸出引數
        /// </summary>
        /// <value></value>
        public Solvelin.WebGIS.Kernel.Map.Query.QueryOutputFeedbackArgs QueryOutputFeedbackArgs { get; set; }
    }

    /// <summary>
    /// 地圖空間查詢之標記符號。
    /// </summary>
    public static class MapQuerySymbols
    {
        /// <summary>
        /// 預設點符號。
        /// </summary>
        internal static ESRI.ArcGIS.Client.Symbols.MarkerSymbol DefaultMarkerSymbol { get; private set; }

        /// <summary>
        /// 預設線符號。
        /// </summary>
        internal static ESRI.ArcGIS.Client.Symbols.LineSymbol DefaultLineSymbol { get; private set; }

        /// <summary>
        /// 預設面符號。
        /// </summary>
        internal static ESRI.ArcGIS.Client.Symbols.FillSymbol DefaultFillSymbol { get; private set; }

        /// <summary>
        /// 測繪線著色
        /// </summary>
        private static Color MeasureLineColor = Color.FromArgb(170, 255, 165, 0);

        /// <summary>
        /// 測繪面填色
        /// </summary>
        private static Color MeasureFillColor = Color.FromArgb(102, 255, 165, 0);

        /// <summary>
        /// 靜態建構子。
        /// </summary>
        static MapQuerySymbols()
        {
            // Static field initializers run before the static constructor body, so both colors are
            // already set here. An alpha of 170 out of 255 gives the marker and line about
            // two-thirds opacity.
            DefaultMarkerSymbol = new ESRI.ArcGIS.Client.Symbols.SimpleMarkerSymbol()
            {
                Color = new SolidColorBrush(MeasureLineColor),
                Size = 12,
                Style = ESRI.ArcGIS.Client.Symbols.SimpleMarkerSymbol.SimpleMarkerStyle.Circle,
            };
            DefaultLineSymbol = new ESRI.ArcGIS.Client.Symbols.SimpleLineSymbol()
            {
                Color = new SolidColorBrush(MeasureLineColor),
                Width = 2
            };
            // The fill uses an alpha of 102, about 40 percent, so what lies beneath stays visible.
            // The border reuses the line color, so polygon outlines match the line and marker
            // symbols.
            DefaultFillSymbol = new ESRI.ArcGIS.Client.Symbols.SimpleFillSymbol()
            {
                Fill = new SolidColorBrush(MeasureFillColor),
                BorderBrush = new SolidColorBrush(MeasureLineColor),
                BorderThickness = 2
            };
        }
    }
}
