namespace Solvelin.WebGIS.Kernel.ShpEditor
{
    /// <summary>
    /// 向量圖編輯模式
    /// </summary>
    public enum XGraphicEditModeEnum : int
    {
        /// <summary>
        /// 預設模式
        /// </summary>
        Default = 0,

        /// <summary>
        /// 圖徵新增
        /// </summary>
        Insert = 1,

        /// <summary>
        /// 圖徵修改
        /// </summary>
        Update = 2,

        /// <summary>
        /// 圖徵刪除
        /// </summary>
        Delete = 3,

        /// <summary>
        /// 暫停
        /// </summary>
        Suspend = 4
    }
}
