namespace Solvelin.WebGIS.Kernel.Map
{
    /// <summary>
    /// Navigation mode of a map.
    /// </summary>
    public enum MapProxyModeEnum
    {
        Default,
        ZoomIn,
        ZoomOut,
        Pan
    }
}
