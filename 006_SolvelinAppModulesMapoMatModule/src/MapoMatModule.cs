using Solvelin.AppModules.Interfaces;
using Solvelin.WebGIS.App;
using System.Windows;

namespace Solvelin.AppModules.MapoMatModule
{
	public class MapoMatModule
	{
		MapoMatManager _MapoMatManager;
		ReportManager _ReportManager;

		public MapoMatModule(IGISModule cGISModule)
		{
			if (cGISModule != null)
			{
				_MapoMatManager = new MapoMatManager(cGISModule.GISKernel);
				_MapoMatManager.Initialize();

				_ReportManager = new ReportManager(cGISModule.GISKernel);
				_ReportManager.Initialize();
			}
			else
			{
				MessageBox.Show("Nepodařila se inicializace modulu MapoMat.", "MapoMatModule", MessageBoxButton.OK);
			}
		}

		/// <summary>
		/// Switches the editing toolbars of the GIS kernel on or off (the extended mode of the settings).
		/// </summary>
		public void EnableEditing(bool Enable)
		{
			if (Support.StaticMembers.GISKernelHandler != null)
				Support.StaticMembers.GISKernelHandler.EnableEditing(Enable);
		}

		public FrameworkElement Toolbar
		{
			get { return _ReportManager.ReportManagerUC; }
		}
	}
}
