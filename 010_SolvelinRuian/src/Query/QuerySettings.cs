namespace Solvelin.Ruian.Query
{
  /// <summary>
  /// Base nastavení pro query tohoto projektu.
  /// </summary>
  /// <remarks></remarks>
  public class QuerySettings
  {
    /// <summary>
    /// URL k dotazu pro katastrální území
    /// </summary>
    public const string UrlKatastry = "http://vdp.cuzk.cz/vdp/ruian/katastralniuzemi";
    /// <summary>
    /// ULr k dotazu pro identifikaci Parcely.
    /// </summary>
    public const string UrlParcely = "http://vdp.cuzk.cz/vdp/ruian/parcely";
    /// <summary>
    /// URL pro identifikaci vlastníků.
    /// </summary>
    public const string UrlVlastnici = "http://vdp.cuzk.cz/vdp/ruian/vlastnici";
    /// <summary>
    /// URL pro webovou identifikaci
    /// </summary>
    public const string UrlMapaIdentifikace = "http://nahlizenidokn.cuzk.cz/MapaIdentifikace.aspx";
  }
}
