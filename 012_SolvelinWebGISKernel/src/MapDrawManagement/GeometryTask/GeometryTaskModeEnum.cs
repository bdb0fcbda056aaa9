/*
 * Modes of the geometry task tools. Default is the zero value, so an unset field holds it.
 */
namespace Solvelin.WebGIS.Kernel.MapDrawManagement.GeometryTask
{
    public enum GeometryTaskModeEnum
    {
        Default,
        CutAtPoint,
        CutQuick,
        Generalize,
        SelectTarget,
        BufferDef
    }
}
