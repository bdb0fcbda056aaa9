/*
 * A window that sets its Content to null once closed, so it stops holding the displayed element.
 */
using System;
using System.Windows;

namespace Solvelin.WPFTools.Controls
{
  public class CustomChildWindow : Window
  {
    public CustomChildWindow() : base()
    {
      Closed += (o, e) => {
        this.Content = null;
      };
    }
    private void ClearContent(object o, EventArgs e)
    {
      this.Content = null;
    }
  }
}
