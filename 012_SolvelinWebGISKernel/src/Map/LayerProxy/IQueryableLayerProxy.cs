namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
    /// <summary>
    /// A layer the query units can query.
    /// </summary>
    public interface IQueryableLayerProxy
    {
        string LayerName { get; }
    }
}
