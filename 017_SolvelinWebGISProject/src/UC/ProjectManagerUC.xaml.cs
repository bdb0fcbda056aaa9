/*
 * Opens a project when its entry in the list is double-clicked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Solvelin.WebGIS.Project.UC
{
  /// <summary>
  /// Interaction logic for ProjectManagerUC.xaml
  /// </summary>
  public partial class ProjectManagerUC : UserControl
  {
    public ProjectManagerUC()
    {
      InitializeComponent();
    }

    /// <summary>
    /// A ClickCount of 2 marks a double-click. The clicked element's DataContext supplies the
    /// ProjectDef, and this control's DataContext must be a ProjectManager.
    /// </summary>
    private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      if (e.ClickCount == 2)
      {
        ((ProjectManager)this.DataContext).ProjectManagerOpenProject(((FrameworkElement)sender).DataContext as ProjectDef);
      }
    }

  }
}
