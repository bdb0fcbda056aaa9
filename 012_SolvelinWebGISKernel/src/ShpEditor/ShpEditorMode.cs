namespace Solvelin.WebGIS.Kernel.ShpEditor
{
    /// <summary>
    /// Shapefile 檔編輯模式
    /// </summary>
    internal enum ShpEditorMode : int
    {
        /// <summary>
        /// 預設模式
        /// </summary>
        Default = 0,

        /// <summary>
        /// 圖徵選取
        /// </summary>
        Selection = 1
    }
}
