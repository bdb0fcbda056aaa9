/*
 * Checks that the report view model switches its mode by toolbar command while no map is active.
 */
using Solvelin.AppModules.MapoMatModule;
using Xunit;

namespace Mapomat.Tests.Modules
{
    public class ReportTests
    {
        // The toolbar runs ToolBoxEventCommand before the tool's own command.
        private static void Click(ReportVM report, string tool)
        {
            report.ToolBoxEventCommand.Execute(null);
            report.ToolBoxCMDCommand.Execute(tool);
        }

        [Fact]
        public void ReportTools_WithNoActiveMap_SwitchOnAndOver()
        {
            var report = new ReportVM();

            Click(report, "Info");
            Assert.Equal(ReportMode.Info, report.Mode);

            // A second tool replaces the first mode rather than being refused.
            Click(report, "Biotopes");
            Assert.Equal(ReportMode.Biotopes, report.Mode);
        }
    }
}
