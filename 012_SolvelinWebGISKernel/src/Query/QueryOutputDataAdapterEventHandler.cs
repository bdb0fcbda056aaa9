using System;

namespace Solvelin.WebGIS.Kernel.Query
{
    /// <summary>
    /// 查詢結果資料轉換器事件控制代碼
    /// </summary>
    /// <param name="sender">查詢結果資料轉換器</param>
    /// <param name="e">查詢結果資料轉換器事件資料</param>
    public delegate void QueryOutputDataAdapterEventHandler(QueryOutputDataAdapter sender, EventArgs e);
}
