/*
 * Turns the auto-complete box's own item population off so that outside code can supply
 * suggestions. Every Populating event is cancelled, and the drop-down waits until IsPopulating
 * changes to false, which calls PopulateComplete.
 */
using System.Windows;
using System.Windows.Controls;

namespace Solvelin.WPFTools.Controls
{
  public class AutoCompleteBoxExtended : AutoCompleteBox
  {
    public static readonly DependencyProperty IsPopulatingProperty = DependencyProperty.Register("IsPopulating", typeof(bool), typeof(AutoCompleteBoxExtended), new PropertyMetadata(false, new PropertyChangedCallback(IsPopulating_Callback)));
    public bool IsPopulating
    {
      get { return (bool)GetValue(IsPopulatingProperty); }
      set { SetValue(IsPopulatingProperty, value); }
    }
    private static void IsPopulating_Callback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      AutoCompleteBoxExtended autoCompleteBox = (AutoCompleteBoxExtended)d;
      // Only a change to false ends population, so setting true first and false after loading
      // items shows them.
      if (!(bool)e.NewValue) autoCompleteBox.PopulateComplete();
    }
    public AutoCompleteBoxExtended()
    {
      Populating += new PopulatingEventHandler(PopulatingHandler);
    }

    static void PopulatingHandler(object sender, PopulatingEventArgs e)
    {
      // Cancelling makes the base box wait for PopulateComplete instead of filtering ItemsSource
      // itself.
      e.Cancel = true;
    }
  }
}
