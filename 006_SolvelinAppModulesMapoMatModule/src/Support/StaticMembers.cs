/*
 * Holds the GISKernelHandler set by MapoMatManager.Initialize; it is null until then.
 */
namespace Solvelin.AppModules.MapoMatModule.Support
{
	static class StaticMembers
	{
		internal static GISKernelHandler GISKernelHandler;
	}
}
