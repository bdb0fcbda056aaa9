/*
 * Handler signature taking a sender and SelectedColorEventArgs for color-changed notifications.
 */
namespace Solvelin.WPFTools.ColorPicker
{
  public delegate void SelectedColorChangedHandler(object sender, SelectedColorEventArgs e);
}
