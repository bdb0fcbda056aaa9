using System.Windows;
using Solvelin.FloatPanel;

namespace Solvelin.AppModules.Interfaces
{
  /// <summary>
  /// The application's panel manager as the modules use it.
  /// </summary>
  public interface IAppFloatingPanelManager
  {
    /// <summary>
    /// The canvas holding the panels.
    /// </summary>
    FloatingPanelManager PanelManagerBase { get; }

    /// <summary>
    /// Registers a panel with its content, closed or open; a tool panel takes its content's size,
    /// any other (a map, a table) most of the canvas.
    /// </summary>
    FloatingPanel AddPanel(FrameworkElement cContent, string cPanelID, string cTitle, bool cIsClosed, bool cIsToolPanel);

    /// <summary>
    /// Opens the panel of the given ID, registering it with the content first when it does not exist.
    /// </summary>
    FloatingPanel TryOpenPanel(FrameworkElement cContent, string cPanelID, string cTitle, bool cIsClosed, bool cIsToolPanel, bool cFocus);

    FloatingPanel TryOpenPanelAsModal(FrameworkElement cContent, string cTitle);

    /// <summary>
    /// Opens and activates a registered panel.
    /// </summary>
    void ShowPanel(string cPanelID);

    FloatingPanel FindPanel(string cPanelID);

    bool CheckPanelPresence(FloatingPanel cPanel);

    void RemovePanel(FloatingPanel cPanel);

    /// <summary>
    /// Closes a panel and, where asked, removes it from the manager.
    /// </summary>
    void UnRegisterPanel(FloatingPanel cPanel, bool cRemove);
  }
}
