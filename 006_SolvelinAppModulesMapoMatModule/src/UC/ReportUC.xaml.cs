/*
 * Code-behind for the report toolbar control. It exposes XToolbar and, after InitializeComponent
 * builds it, passes it to ToolbarCommandHelper.HookEventCommand.
 */
using System.Windows;
using System.Windows.Controls;

using Solvelin.Toolbar;

namespace Solvelin.AppModules.MapoMatModule.UC
{
	public partial class ReportUC : UserControl
	{
		public Toolbar.Toolbar Toolbar { get { return XToolbar; } }

		public ReportUC()
		{
			InitializeComponent();
			Solvelin.WebGIS.Kernel.General.ToolbarCommandHelper.HookEventCommand(this, XToolbar);
		}
	}
}
