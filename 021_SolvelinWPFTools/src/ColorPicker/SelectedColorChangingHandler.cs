/*
 * Handler signature taking a sender and SelectedColorEventArgs for color-changing notifications.
 */
namespace Solvelin.WPFTools.ColorPicker
{
  public delegate void SelectedColorChangingHandler(object sender, SelectedColorEventArgs e);
}
