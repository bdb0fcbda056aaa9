/*
 * Turns a toolbar choice into a point pick on the active map and then opens a report for that
 * point. Choosing Info or Biotopes enables point drawing on a Draw object tied to the active map.
 * A finished point's rounded coordinates go into a report query that is opened through the shell.
 * SetMapManager must be called before drawing can start, and each active-map change rebuilds the
 * Draw object.
 */
using System;
using System.Windows;
using System.Windows.Input;

using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Symbols;

using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;

using System.Diagnostics;

namespace Solvelin.AppModules.MapoMatModule
{
	public class ReportVM : ViewModelBase
	{
		Draw _MapDraw;

		ReportMode _Mode;
		public ReportMode Mode
		{
			get { return _Mode; }
			private set { _Mode = value; NotifyPropertyChanged("Mode"); }
		}
		ReportMode _PreviousMode;

		MapManager _TargetMapManager;
		MapProxy CurrentMap
		{
			get { return _TargetMapManager != null ? _TargetMapManager.ActiveMap : null; }
		}

		#region ToolBox Tools

		public ICommand ToolBoxCMDCommand { get; set; }
		/// <summary>
		/// Unknown parameters are ignored and leave the mode unchanged.
		/// </summary>
		private void ToolBoxCMD(object Param)
		{
			switch (Param.ToString())
			{
				case "Info":
					SetMode(ReportMode.Info);
					break;

				case "Biotopes":
					SetMode(ReportMode.Biotopes);
					break;
			}
		}
		private bool ToolBoxCMDCanExecute(object Param)
		{
			return true;
		}

		public RelayCommand ToolBoxEventCommand { get; set; }
		/// <summary>
		/// When the mode recorded at the last event or update equals the current mode, this resets
		/// to Default and turns drawing off. In either case it then records the mode for the next
		/// call.
		/// </summary>
		private void ToolBoxEvent()
		{
			if (_PreviousMode == Mode)
				ResetCurrentMode();

			_PreviousMode = Mode;
		}

		#endregion ToolBox Tools

		public ReportVM()
		{
			ToolBoxCMDCommand = new GeneralCommand(ToolBoxCMD, ToolBoxCMDCanExecute);

			ToolBoxEventCommand = new RelayCommand(ToolBoxEvent);
		}

		#region Methods

		#region Mode

		internal void SetMode(ReportMode Mode)
		{
			this.Mode = Mode;
			RefreshCurrentMode();
		}
		/// <summary>
		/// Both report modes pick a single point, and for Default the Draw object is left as it is.
		/// UpdateCurrentMode then leaves _PreviousMode equal to Mode.
		/// </summary>
		private void RefreshCurrentMode()
		{
			switch (Mode)
			{
				case ReportMode.Info:
					UpdateMapDrawMode(true, DrawMode.Point);
					break;

				case ReportMode.Biotopes:
					UpdateMapDrawMode(true, DrawMode.Point);
					break;
			}

			UpdateCurrentMode(Mode);
		}
		private void ResetCurrentMode()
		{
			UpdateCurrentMode(ReportMode.Default);
			UpdateMapDrawMode(false, DrawMode.None);
		}
		private void UpdateCurrentMode(ReportMode Mode)
		{
			_PreviousMode = this.Mode;
			this.Mode = Mode;
		}

		private void SetMapDraw()
		{
			// The old Draw is disabled and unhooked, so a map that is no longer active cannot
			// raise DrawComplete here.
			if (_MapDraw != null)
			{
				_MapDraw.IsEnabled = false;
				_MapDraw.DrawComplete -= MapDraw_DrawComplete;
			}
			_MapDraw = null;

			if (CurrentMap != null)
			{
				_MapDraw = new Draw(CurrentMap.Map);
				_MapDraw.DrawComplete += MapDraw_DrawComplete;

				_MapDraw.FillSymbol = MapQuerySymbols.DefaultFillSymbol;
				_MapDraw.LineSymbol = MapQuerySymbols.DefaultLineSymbol;
			}

			// Re-applies the mode to the new Draw. Because _MapDraw is now set, UpdateMapDrawMode
			// does not call back into this method.
			RefreshCurrentMode();
		}
		private void UpdateMapDrawMode(bool EnableDraw, DrawMode DrawMode)
		{
			if (_MapDraw == null && EnableDraw && CurrentMap != null) SetMapDraw();

			EnableMapDraw(EnableDraw);
			MapDrawSetMode(DrawMode);
		}
		private void EnableMapDraw(bool Enable)
		{
			bool realEnable = false;
			// Drawing is allowed only while the active map reports a theme layer; otherwise it is
			// forced off, whatever Enable asks.
			if (CurrentMap != null && CurrentMap.MapContainsThemeLayer())
				realEnable = Enable;
				
			if (_MapDraw != null) _MapDraw.IsEnabled = realEnable;
		}
		private void MapDrawSetMode(DrawMode Mode)
		{
			if (_MapDraw != null) _MapDraw.DrawMode = Mode;
		}

		#endregion Mode

		#region Help Report

		private void MapDraw_DrawComplete(object sender, DrawEventArgs e)
		{
			if (CurrentMap != null)
			{
				Geometry geom = e.Geometry;

				switch (Mode)
				{
					case ReportMode.Info:
					
						MapPoint point = geom as MapPoint;
						// Coordinates are rounded to whole map units, e.g. X -742315.6 becomes
						// -742316. The two modes differ only in the report-type parameter.
						string dotazInfo = String.Format("http://mapreports.example/MapReport/Report.aspx?S_RepType=01&S_ShpDefType=shape&S_ShpDef=point%28{0}%20{1}%29",Math.Round(point.X),Math.Round(point.Y));
						Process.Start(new ProcessStartInfo(dotazInfo) { UseShellExecute = true });

						break;

					case ReportMode.Biotopes:

						MapPoint point2 = geom as MapPoint;
						string dotazBiotope = String.Format("http://mapreports.example/MapReport/Report.aspx?S_RepType=02&S_ShpDefType=shape&S_ShpDef=point%28{0}%20{1}%29",Math.Round(point2.X),Math.Round(point2.Y));
						Process.Start(new ProcessStartInfo(dotazBiotope) { UseShellExecute = true });

						break;
				}
			}
		}

		#endregion Help Report

		public void SetMapManager(MapManager MapManager)
		{
			// Unhooks the previous manager so that only one manager raises active-map changes
			// here. No Draw exists until a mode is chosen or the active map changes.
			if (_TargetMapManager != null)
				_TargetMapManager.OnActiveMapChanged -= MapManager_OnActiveMapChanged;

			_TargetMapManager = MapManager;
			_TargetMapManager.OnActiveMapChanged += MapManager_OnActiveMapChanged;
		}

		#endregion Methods

		#region EventHandlers

		private void MapManager_OnActiveMapChanged(object sender, MapManagerMapChangedEventArgs e)
		{
			SetMapDraw();
		}

		#endregion EventHandlers
	}
}
