using System.ComponentModel;
using System.Windows;

namespace Solvelin.AppModules.Interfaces
{
  /// <summary>
  /// A layout template: its view, the form printed to the page and the view model of both.
  /// </summary>
  public interface ILayoutTemplateDef
  {
    int ID { get; }

    FrameworkElement Form { get; }

    FrameworkElement View { get; }

    INotifyPropertyChanged ViewModel { get; }
  }
}
