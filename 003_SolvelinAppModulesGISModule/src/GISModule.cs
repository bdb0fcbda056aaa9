using Solvelin.AppModules.Interfaces;
using Solvelin.WebGIS.App;
using Solvelin.WebGIS.Kernel.Interfaces;

using System;

namespace Solvelin.AppModules.GISModule
{
	/// <summary>
  /// GIS modul je nutno uvádět další fullscreen ovládací aplikaci. 
  /// Celé GIS jádro je zde opouzdřeno a je poskytováno na výstupu modulu.
  /// </summary>
  public class GISModule : IGISModule
  {
    #region Public members
    
    /// <summary>
    /// Property poskytuje odkaz na instanci GIS Jádra nezapouzdřenou přes evntuální interface.
    /// </summary>
    public IGISKernel GISKernel { get; private set; }

    /// <summary>
    /// Property poskytuje odkaz na instanci adaptéru aplikace mezi GIS jádrem a aplikací samotnou. 
    /// </summary>
    public IMapFloatingPanelAdapter MapFloatingPanelAdapter { get; private set; }

    #endregion Public members

    #region Initialize

    /// <summary>
    /// Metoda je připravena na implementaci, kdy je prostředí instanciováno na další aplkaci jako plugin, který tam pracuje vedle. 
    /// </summary>
    /// <param name="cPanelManager">Panel manager aplikace/ovládacích prvků v aplikaci</param>
    public GISModule(IAppFloatingPanelManager cPanelManager)
    {
      StaticMembers.PanelManager = cPanelManager;

      this.GISKernel = new GISKernel();

      if (this.GISKernel != null)
        this.GISKernel.Initialize();
    }


    /// <summary>
    /// Slouží k inicializaci modulu.
    /// </summary>
    /// <param name="cCallback"></param>
    /// <remarks>
    ///   Inicializace musí proběhnout po vytvoření panelmanageru z dúvodu závislosti panelů na PM. 
    /// </remarks>
    public void Initialize(System.Action cCallback)
    {
      Initializer _module = new Initializer(this.GISKernel as GISKernel);
      _module.Initialize();
      this.MapFloatingPanelAdapter = StaticMembers.PanelAdapter;

      if (cCallback != null)
      {
        cCallback();
      }
    }

    #endregion Initialize

  }

}
