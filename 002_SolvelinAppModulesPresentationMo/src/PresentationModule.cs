/*
 * Connects presentation features to a GIS module: Initialize requires the module's kernel to be a
 * GISKernel, creates one PresentationManagerVM, passes the kernel's map manager to its layout and
 * georeferenced-image managers, and exposes proxies plus a view bound to that view model. View,
 * LayoutManager and GeorefImageManager are set only by Initialize or by callers.
 */
using Solvelin.AppModules.Interfaces;
using Solvelin.WebGIS.App;
using Solvelin.WebGIS.Presentation;
using System;
using Solvelin.WebGIS.Presentation.UC;
using System.Windows;

namespace Solvelin.AppModules.PresentationModule
{
	public class PresentationModule : IPresentationModule
	{
		private PresentationManagerVM PresentationManager { get; set; }

		public void Initialize (IGISModule cModule)
		{
			if (cModule.GISKernel is GISKernel)
			{
				PresentationManager = new PresentationManagerVM();
				// Both managers receive the same map manager from the kernel.
				PresentationManager.LayoutManager.SetMapManager(((GISKernel)cModule.GISKernel).MapManager);
				PresentationManager.GeorefImageManager.SetMapManager(((GISKernel)cModule.GISKernel).MapManager);
				LayoutManager = new LayoutManagerProxy(PresentationManager.LayoutManager);
				GeorefImageManager = new GeorefImageManagerProxy(PresentationManager.GeorefImageManager);

				View = new PresentationManagerUC();
				View.DataContext = PresentationManager;
			}
			else
			{
				throw new ArgumentException(String.Format("Objekt není požadovaného typu: {0}, ale {1}.", typeof(GISKernel), cModule.GISKernel.GetType()), "GISKernel");
			}
		}

		public FrameworkElement View { get; set; }

		public ILayoutManager LayoutManager { get; set; }

		public IGeorefImageManager GeorefImageManager { get; set; }
	}
}
