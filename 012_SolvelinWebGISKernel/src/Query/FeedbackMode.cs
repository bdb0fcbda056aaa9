namespace Solvelin.WebGIS.Kernel.Query
{
    /// <summary>
    /// 查詢結果的回饋模式
    /// </summary>
    public enum FeedbackMode : int
    {
        /// <summary>
        /// 直接顯示查詢結果
        /// </summary>
        None = 0,

        /// <summary>
        /// 閃光
        /// </summary>
        Flash = 1,

        /// <summary>
        /// 縮放至
        /// </summary>
        Zoom = 2,

        /// <summary>
        /// 移動至
        /// </summary>
        Pan = 3,


        /// <summary>
        /// 秀出警戒面
        /// </summary>
        ShowQueryGeometry = 4,

        /// <summary>
        /// 取消秀出警戒面
        /// </summary>
        HideQueryGeometry = 5
    }
}
