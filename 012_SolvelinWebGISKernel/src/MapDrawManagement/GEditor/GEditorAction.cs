/*
 * Kinds of vertex editing steps that GeometryEditor reports to its callback, from the start of
 * editing to its completion.
 */
namespace Solvelin.WebGIS.Kernel.MapDrawManagement.GEditor
{
    /// <summary>
    /// 圖徵編輯動作
    /// </summary>
    public enum GEditorAction
    {
        EditStarted,
        VertexMoved,
        VertexAdded,
        VertexRemoved,
        EditCompleted
    }
}
