using System.Windows.Controls;

namespace Solvelin.WebGIS.Project.UC
{
  /// <summary>
  /// The recent project list with the removal of the selected entries; DataContext is the ProjectManager.
  /// </summary>
  public partial class ProjectSettingsUC : UserControl
  {
    public ProjectSettingsUC()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Hands the selection to the list's container, whose selected items the removal takes.
    /// </summary>
    private void ProjectsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ((ProjectManager)this.DataContext).Projects.ValuesContainerBaseSelectionChangedCommand.Execute(e);
    }
  }
}
