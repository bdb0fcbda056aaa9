using Solvelin.FloatPanel;
using Solvelin.WebGIS.Kernel.Interfaces;

using System.Windows;

namespace Solvelin.AppModules.GISModule
{
  /// <summary>
  /// Třída je potomkem <see cref="IContentActivator"/>
  /// Napojuje interní logiku GIS jádra na konkrétní implementaci panelů v aplikaci. 
  /// </summary>
  public class ContentActivator : IContentActivator
  {
    public void Activate(FrameworkElement cUIElement)
    {
      // pokud potřebují nějaký obejkt jiný typ, tak se implementace vyloučí na starnu modulu, který tuto odděděnou třídu používá
    }

    /// <summary>
    /// Aktivuje UIElement jako nový panel. 
    /// </summary>
    /// <param name="cUIElement">UI element, který se aktivuje</param>
    /// <param name="cTitle">Titulek před panelem</param>
    /// <param name="cID">ID nového panelu</param>
    /// <param name="cIsTemp">
    /// Příznak, že pokud se panel neregistruje, že se bude zavírat, pokud PanelManager dostane signál o nějakém reportu nebo se změní pohled/mapa/sada map.
    /// </param>
    /// <returns><see cref="FloatingPanel"/> nebo null (pokud se nepodařilo duyplně přidat panel)</returns>
    public FloatingPanel ActivateAsPanel(System.Windows.FrameworkElement cUIElement, string cTitle, string cID, bool cIsTemp)
    {
      return StaticMembers.PanelManager.TryOpenPanel(cUIElement, cID, cTitle, false, !cIsTemp,true);
    }

    /// <summary>
    /// Aktivuje UIElement jako modální panel. 
    /// </summary>
    /// <param name="cUIElement">UI element, který se aktivuje</param>
    /// <param name="cTitle">Titulek před panelem</param>
    /// <returns><see cref="FloatingPanel"/> nebo null (pokud se nepodařilo duyplně přidat panel)</returns>
    /// <remarks>Vrací reference na modální panel. Je nutno zajistit, aby náslející aplikace správně pozastavila svûj chod až do ukončení činnosti modálního panelu. Například přes <code>while</code> cyklus a testování zavření panelu.</remarks>
    public FloatingPanel ActivateAsModalPanel(System.Windows.FrameworkElement cUIElement, string cTitle)
    {
      return StaticMembers.PanelManager.TryOpenPanelAsModal(cUIElement, cTitle);
    }
  }
}
