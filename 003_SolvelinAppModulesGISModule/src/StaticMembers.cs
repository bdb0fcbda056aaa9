/*
 * Process-wide panel manager and adapter, set by GISModule and Initializer and read by all
 * handlers.
 */
using Solvelin.AppModules.Interfaces;
using Solvelin.FloatPanel;


namespace Solvelin.AppModules.GISModule
{
  internal static class StaticMembers
  {
    #region Fields

    internal static IAppFloatingPanelManager PanelManager = null;

    internal static FloatingPanelAdapter PanelAdapter;
    
    #endregion Fields
    
  }
}
