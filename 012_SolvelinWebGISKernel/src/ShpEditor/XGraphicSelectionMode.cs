namespace Solvelin.WebGIS.Kernel.ShpEditor
{
    /// <summary>
    /// 向量圖選取模式
    /// </summary>
    public enum XGraphicSelectionMode : int
    {
        /// <summary>
        /// 預設模式
        /// </summary>
        Default = 0,

        /// <summary>
        /// 單一選取
        /// </summary>
        Selected = 1
    }
}
