/*
 * Selectable raster function entry for binding; unlike SubLayer's setters, IsSelected notifies
 * only when the value actually changes.
 */
using Solvelin.WPFTools;
using System;

namespace Solvelin.WebGIS.Kernel.Map.LayerProxy.Supp
{
	public class RasterFunctionDef : ViewModelBase
	{
		public string Name { get; set; }
		public string Description { get; set; }

		private bool _IsSelected = false;
		public bool IsSelected { get { return _IsSelected; } set { if (!Object.Equals(value, _IsSelected)) { _IsSelected = value; NotifyPropertyChanged(() => IsSelected); } } }

		public RasterFunctionDef(string cName, string cDescription)
		{
			Name = cName;
			Description = cDescription;
		}
	}
}
