using System;

namespace Solvelin.WebGIS.Kernel.Query.QueryPresenter
{
    /// <summary>
    /// 查詢展示器事件控制代碼
    /// </summary>
    /// <param name="sender">查詢展示器</param>
    /// <param name="e">查詢展示器事件資料</param>
    public delegate void QueryPresenterMEventHandler(QueryPresenterM sender, EventArgs e);
}
