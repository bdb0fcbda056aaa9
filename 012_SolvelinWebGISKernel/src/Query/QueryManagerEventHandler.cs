namespace Solvelin.WebGIS.Kernel.Query
{
    /// <summary>
    /// 查詢管理員事件控制代碼
    /// </summary>
    /// <param name="sender">查詢管理員</param>
    /// <param name="e">查詢管理員事件資料</param>
    public delegate void QueryManagerEventHandler(QueryManager sender, QueryManagerEventArgs e);
}
