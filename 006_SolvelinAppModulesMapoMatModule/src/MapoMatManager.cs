/*
 * Accepts only the concrete GISKernel and throws ArgumentException for any other kernel type.
 * Initialize publishes a GISKernelHandler for that kernel through StaticMembers, where the
 * module's EnableEditing reaches it.
 */
using Solvelin.AppModules.MapoMatModule.Support;
using Solvelin.WebGIS.App;
using Solvelin.WebGIS.Kernel.Interfaces;
using System;

namespace Solvelin.AppModules.MapoMatModule
{
	class MapoMatManager
	{
		GISKernel _GISKernel;

		public MapoMatManager(IGISKernel GISKernel)
		{
			if (GISKernel is GISKernel) 
				_GISKernel = GISKernel as GISKernel;
			else
				throw new ArgumentException(string.Format("Objekt není požadovaného typu: {0}, ale {1}.", typeof(GISKernel), GISKernel.GetType()), "GISKernel");
		}

		internal void Initialize()
		{
			Support.StaticMembers.GISKernelHandler = new GISKernelHandler(_GISKernel);
		}
	}
}
