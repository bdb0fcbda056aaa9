namespace Solvelin.AppModules.Interfaces
{
  /// <summary>
  /// Opens the panel of a map.
  /// </summary>
  public interface IMapFloatingPanelAdapter
  {
    void OpenMap(string MapID);
  }
}
