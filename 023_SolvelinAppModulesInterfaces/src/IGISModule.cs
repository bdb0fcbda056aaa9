using System;
using Solvelin.WebGIS.Kernel.Interfaces;

namespace Solvelin.AppModules.Interfaces
{
  /// <summary>
  /// The GIS module: the kernel and the adapter between its maps and the application's panels.
  /// </summary>
  public interface IGISModule
  {
    IGISKernel GISKernel { get; }

    IMapFloatingPanelAdapter MapFloatingPanelAdapter { get; }

    void Initialize(Action cCallback);
  }
}
