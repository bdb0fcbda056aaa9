/*
 * Handler signature for events whose sender is an ItemsOrganizer with ItemsOrganizerEventArgs.
 */
namespace Solvelin.WPFTools.Controls
{
  public delegate void ItemsOrganizerEventHandler(ItemsOrganizer sender, ItemsOrganizerEventArgs e);
}
