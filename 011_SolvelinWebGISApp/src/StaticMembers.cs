/*
 * Application-wide holders set by the GIS kernel: the activator that opens views as panels and
 * the shapefile editor, for code that has no kernel reference.
 */
using Solvelin.WebGIS.Kernel.Interfaces;

namespace Solvelin.WebGIS.App
{
    public static class StaticMembers
    {
        public static IContentActivator ContentActivator { get; set; }
        public static IShpEditor ShpEditor { get; set; }
    }
}
