/*
 * Code page choices: CP1250, CP1250xDia and UTF8.
 */
namespace Solvelin.WPFTools.CodePages
{
  public enum CPCode { CP1250, CP1250xDia, UTF8 }
}
