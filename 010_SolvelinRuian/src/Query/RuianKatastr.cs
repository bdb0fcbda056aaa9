/*
 * Fetches the detail page of one Katastr by its Kod, fills in its DefinicniBod, then hands the
 * same object back through the callback. KatastrLoader creates one of these per listed record and
 * counts the callbacks to know when the whole list is finished.
 */
using System;
using System.Xml.Linq;
using Solvelin.Ruian.Model;
using Solvelin.Ruian.QuerySupport;

namespace Solvelin.Ruian.Query
{
  class RuianKatastr : QueryBase
  {
    private Katastr _Katastr;
    private Action<Katastr> _LoadCallback;

    public RuianKatastr(Katastr cKatastr, Action<Katastr> cLoadCallback)
    {
      this._Katastr = cKatastr;
      this._LoadCallback = cLoadCallback;
    }

    /// <summary>
    /// Načítá detailní informace o KuAtributy.
    /// </summary>
    /// <remarks></remarks>
    internal void LoadDetails()
    {
      // For example, Kod 123456 becomes "/123456", which is appended to the Katastry URL.
      string url = string.Format("/{0}", this._Katastr.Kod);
      // URL 'detailu'
      string mApiUrl = WebSupport.WebSupp.UrlCombine(QuerySettings.UrlKatastry, url);
      // Vytvoření objektu pro stáhnutí informací.
      using (WebSupport.WebHandler lWebCont = new WebSupport.WebHandler())
      {
        lWebCont.ResultCallback = new Action<string>(ParseSource);
        lWebCont.Query(this.CreateParams(mApiUrl));
      }
    }

    private void ParseSource(string cHtmlSource)
    {
      XHtmlReader lReader = new XHtmlReader();
      XDocument lXDoc = lReader.Read(this.ReapaireOnClick(cHtmlSource));
      // ParseDefBod returns null when the page has no matching element, yet the callback still
      // fires, so the loader's counter still advances.
      this._Katastr.DefinicniBod = this.ParseDefBod(lXDoc);
      if ((_LoadCallback != null))
        _LoadCallback.Invoke(this._Katastr);
    }
  }
}
