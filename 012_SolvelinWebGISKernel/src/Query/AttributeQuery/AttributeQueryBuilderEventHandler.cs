namespace Solvelin.WebGIS.Kernel.Query.AttributeQuery
{
    /// <summary>
    /// 屬性查詢條件產生器事件控制代碼
    /// </summary>
    /// <param name="sender">屬性查詢條件產生器</param>
    /// <param name="e">屬性查詢條件產生器事件資料</param>
    public delegate void AttributeQueryBuilderEventHandler(AttributeQueryBuilder sender, AttributeQueryBuilderEventArgs e);
}
