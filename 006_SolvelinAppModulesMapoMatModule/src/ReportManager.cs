/*
 * Wires the report toolbar into the GIS kernel. Initialize creates the view model and the user
 * control, binds the control to the view model, and adds the control's toolbar to the kernel's
 * toolbar manager. It then hands the view model the kernel's map manager. The constructor accepts
 * only the concrete GISKernel and throws ArgumentException otherwise.
 */
using Solvelin.AppModules.MapoMatModule.UC;
using Solvelin.WebGIS.App;
using Solvelin.WebGIS.Kernel.Interfaces;
using Solvelin.WPFTools;
using System;

namespace Solvelin.AppModules.MapoMatModule
{
	public class ReportManager : ViewModelBase
	{
		GISKernel _GISKernel;

		ReportVM _ReportVM;
		public ReportVM ReportVM
		{
			get { return _ReportVM; }
			set { _ReportVM = value; NotifyPropertyChanged("ReportVM"); }
		}

		ReportUC _ReportManagerUC;
		public ReportUC ReportManagerUC
		{
			get { return _ReportManagerUC; }
			set {  _ReportManagerUC = value;NotifyPropertyChanged("ReportManagerUC");}
		}


		public ReportManager(IGISKernel GISKernel)
		{
			if (GISKernel is GISKernel)
				_GISKernel = GISKernel as GISKernel;
			else
				throw new ArgumentException(string.Format("Objekt není požadovaného typu: {0}, ale {1}.", typeof(GISKernel), GISKernel.GetType()), "GISKernel");
		}


		internal void Initialize()
		{
			ReportVM = new ReportVM();

			ReportManagerUC = new ReportUC();
			ReportManagerUC.DataContext = ReportVM;
			_GISKernel.ToolbarManager.AddToolbar(ReportManagerUC.Toolbar);

			ReportVM.SetMapManager(_GISKernel.MapManager);
		}
	}
}
