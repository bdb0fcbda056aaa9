namespace Solvelin.WebGIS.Kernel.Interfaces
{
    /// <summary>
    /// A layer of a map, as handed to the custom layer handlers.
    /// </summary>
    public interface IMapLayerProxy
    {
    }
}
