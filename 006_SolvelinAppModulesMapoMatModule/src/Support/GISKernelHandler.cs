/*
 * Switches five settings on or off together: the kernel's buffer, simple-draw and geometry-task
 * toolbars, and the fix-geometry option of the geometry builder and of the query presenter.
 */
using Solvelin.WebGIS.App;

namespace Solvelin.AppModules.MapoMatModule.Support
{
	public class GISKernelHandler
	{
		GISKernel _GISKernel;

		public GISKernelHandler(GISKernel GISKernel)
		{
			_GISKernel = GISKernel;
		}

		internal void EnableEditing(bool Enable)
		{
			_GISKernel.BufferToolbar.IsEnabled = Enable;
			_GISKernel.SimpleDrawToolbar.IsEnabled = Enable;
			_GISKernel.GeometryTaskToolbar.IsEnabled = Enable;

			_GISKernel.GBuilderManager.FixGeometryIsEnabled = Enable;
			_GISKernel.QueryPresenter.FixGeometryIsEnabled = Enable;
		}
	}
}
