namespace Solvelin.WebGIS.Kernel.MapResources
{
    /// <summary>
    /// Basic: a resource with its connection only; Full: with its sub-layers read from the service.
    /// </summary>
    public enum ResourceCreationMode
    {
        Basic,
        Full
    }
}
