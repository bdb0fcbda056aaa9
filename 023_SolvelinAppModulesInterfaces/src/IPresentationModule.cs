using System.Windows;

namespace Solvelin.AppModules.Interfaces
{
  /// <summary>
  /// Print layouts and georeferenced image export over the GIS module's maps.
  /// </summary>
  public interface IPresentationModule
  {
    void Initialize(IGISModule cModule);

    FrameworkElement View { get; }

    ILayoutManager LayoutManager { get; }

    IGeorefImageManager GeorefImageManager { get; }
  }
}
