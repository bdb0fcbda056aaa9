namespace Solvelin.Ruian.Query
{
  /// <summary>
  /// Base nastavení pro query tohoto projektu.
  /// </summary>
  /// <remarks></remarks>
  public class QuerySettings
  {
    /// <summary>
    /// Adresa veřejného dálkového přístupu RUIAN, ze které vychází adresy dotazů.
    /// </summary>
    public static string UrlRuian { get; set; } = "http://vdp.cuzk.cz/vdp/ruian";
    /// <summary>
    /// URL k dotazu pro katastrální území
    /// </summary>
    public static string UrlKatastry { get { return UrlRuian + "/katastralniuzemi"; } }
    /// <summary>
    /// ULr k dotazu pro identifikaci Parcely.
    /// </summary>
    public static string UrlParcely { get { return UrlRuian + "/parcely"; } }
    /// <summary>
    /// URL pro identifikaci vlastníků.
    /// </summary>
    public static string UrlVlastnici { get { return UrlRuian + "/vlastnici"; } }
    /// <summary>
    /// URL pro webovou identifikaci
    /// </summary>
    public const string UrlMapaIdentifikace = "http://nahlizenidokn.cuzk.cz/MapaIdentifikace.aspx";
  }
}
