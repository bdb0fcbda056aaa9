namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
    /// <summary>
    /// Initialisation state of a layer proxy; None until the initialisation starts.
    /// </summary>
    public enum MapLayerProxyInitState
    {
        None,
        Initialization,
        Initialized,
        InitFailed
    }
}
