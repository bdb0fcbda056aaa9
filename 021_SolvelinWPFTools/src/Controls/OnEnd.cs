/*
 * Callback signature with no parameters and no result.
 */
namespace Solvelin.WPFTools.Controls
{
  public delegate void OnEnd();
}
