namespace Solvelin.WebGIS.Kernel.Query
{
    /// <summary>
    /// 查詢管理員的查詢模式
    /// </summary>
    public enum QueryManagerModeEnum : int
    {
        /// <summary>
        /// 預設模式
        /// </summary>
        Default = 0,

        /// <summary>
        /// 資訊查詢模式
        /// </summary>
        Info = 1,

        /// <summary>
        /// 反向查詢模式
        /// </summary>
        InfoR = 2
    }
}
