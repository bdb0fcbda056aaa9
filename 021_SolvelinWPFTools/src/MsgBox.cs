/*
 * Wraps the WPF MessageBox. ShowOKCancel returns true only when OK is pressed, so Cancel or
 * closing the box gives false.
 */
using System.Windows;

namespace Solvelin.WPFTools
{
  public class MsgBox
  {
    public static bool ShowOKCancel(string cMessage, string cCaption)
    {
      if (MessageBox.Show(cMessage, cCaption, MessageBoxButton.OKCancel) != MessageBoxResult.OK)
      { return false; }

      return true;
    }

    public static void ShowOK(string cMessage, string cCaption)
    {
      MessageBox.Show(cMessage, cCaption, MessageBoxButton.OK);
    }
  }
}
