/*
 * Report tool modes; a reset returns to Default and switches drawing off.
 */
namespace Solvelin.AppModules.MapoMatModule
{
	public enum ReportMode
	{
		Default,
		Info,
		Biotopes
	}
}
