namespace Solvelin.AppModules.Interfaces
{
  /// <summary>
  /// A layout created by a layout manager.
  /// </summary>
  public interface ILayout
  {
  }
}
