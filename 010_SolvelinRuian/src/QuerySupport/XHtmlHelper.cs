namespace Solvelin.Ruian.QuerySupport
{
  /// <summary>
  /// Helperovací funkce plnící roli uzavření souvisluých náležitostí
  /// v jeden blok aplikace
  /// </summary>
  public static class XHtmlHelper
  {

    /// <summary>
    /// U vyhledaného klíče onclick odstraní mezery aby další logika mohla korektně
    /// vracet XML
    /// </summary>
    /// <param name="cSource"></param>
    public static string RepairOnclick(string cSource)
    {
      return cSource.Replace("onclick=", " onclick=");
    }
  }
}
