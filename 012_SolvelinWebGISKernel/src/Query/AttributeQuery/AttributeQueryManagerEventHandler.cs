namespace Solvelin.WebGIS.Kernel.Query.AttributeQuery
{
    /// <summary>
    /// 屬性查詢管理員事件控制代碼
    /// </summary>
    /// <param name="sender">屬性查詢管理員</param>
    /// <param name="e">屬性查詢管理員事件資料</param>
    public delegate void AttributeQueryManagerEventHandler(AttributeQueryManager sender, AttributeQueryManagerEventArgs e);
}
