namespace Solvelin.WebGIS.Kernel.Measurement
{
    /// <summary>
    /// 測定形式
    /// </summary>
    public enum MeasureMode : int
    {
        /// <summary>
        /// 未選擇
        /// </summary>
        None = 0,

        /// <summary>
        /// 點
        /// </summary>
        Point = 1,

        /// <summary>
        /// 線
        /// </summary>
        Line = 2,

        /// <summary>
        /// 多線
        /// </summary>
        PolyLine = 3,

        /// <summary>
        /// 多邊形
        /// </summary>
        Polygon = 4,

        /// <summary>
        /// 矩形
        /// </summary>
        Rectangle = 5,

        /// <summary>
        /// 圓
        /// </summary>
        Circle = 6,

        /// <summary>
        /// 圓(空心)
        /// </summary>
        CircleD = 7
    }
}
