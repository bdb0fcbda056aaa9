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
    /// Registers a panel with its content; it stays closed until it is shown.
    /// </summary>
    FloatingPanel AddPanel(FrameworkElement cContent, string cPanelID, string cTitle, bool cRemoveOnClose, bool cCloseable);

    /// <summary>
    /// Opens the panel of the given ID, registering it with the content first when it does not exist.
    /// </summary>
    FloatingPanel TryOpenPanel(FrameworkElement cContent, string cPanelID, string cTitle, bool cRemoveOnClose, bool cCloseable, bool cFocus);

    FloatingPanel TryOpenPanelAsModal(FrameworkElement cContent, string cTitle);

    /// <summary>
    /// Opens and activates a registered panel.
    /// </summary>
    void ShowPanel(string cPanelID);

    FloatingPanel FindPanel(string cPanelID);

    bool CheckPanelPresence(FloatingPanel cPanel);

    void RemovePanel(FloatingPanel cPanel);

    void UnRegisterPanel(FloatingPanel cPanel, bool cRemove);
  }
}
