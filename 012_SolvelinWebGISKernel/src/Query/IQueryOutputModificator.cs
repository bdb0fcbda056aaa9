using Solvelin.WebGIS.Kernel.Map.Query;

namespace Solvelin.WebGIS.Kernel.Query
{
    /// <summary>
    /// 查詢輸出資料篩選者介面
    /// </summary>
    public interface IQueryOutputModificator
    {
        /// <summary>
        /// 修改查詢輸出資料
        /// </summary>
        /// <param name="Output">查詢輸出資料</param>
        void ModifyOutput(MapQueryOutput Output);
    }
}
