/*
 * Lists the kinds of map resource the kernel distinguishes.
 */
namespace Solvelin.WebGIS.Kernel.MapResources
{
    public enum MapResourceType
    {
        AGSDynamic,
        AGSTiled,
        AGSImage,
        AGSFeatureSingle,
        IMS,
        WMS,
        Mar
    }
}
