/*
 * Holds shared references to the message manager and the app handler. Only this assembly can set
 * them.
 */
using Solvelin.Toolbar;
using Solvelin.WebGIS.Kernel.UserInteraction;

namespace Solvelin.WebGIS.Kernel.General
{
    /// <summary>
    /// convenience placeholder for static members
    /// </summary>
    internal static class StaticMembers
    {
        public static CustomMessageManager CustomMessageManager { get; internal set; }
        public static GISKernelAppHandler GISKernelAppHandler { get; internal set; }
    }
}
