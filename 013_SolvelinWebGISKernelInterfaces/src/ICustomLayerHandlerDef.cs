/*
 * Declares a handler that runs a named action on a map layer.
 */
namespace Solvelin.WebGIS.Kernel.Interfaces
{
    public interface ICustomLayerHandlerDef
    {
        void Execute(IMapLayerProxy cLayer, string cAction);
    }
}
