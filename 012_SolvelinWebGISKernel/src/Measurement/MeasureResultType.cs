namespace Solvelin.WebGIS.Kernel.Measurement
{
    /// <summary>
    /// 測定類型
    /// </summary>
    public enum MeasureResultType : int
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
        /// 區域
        /// </summary>
        Polygon = 3,

        /// <summary>
        /// 矩形
        /// </summary>
        Rectangle = 4,

        /// <summary>
        /// 圓形
        /// </summary>
        Circle = 5
    }
}
