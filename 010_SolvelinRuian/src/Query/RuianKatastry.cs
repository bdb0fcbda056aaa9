using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Solvelin.Ruian.Model;
using Solvelin.Ruian.QuerySupport;

namespace Solvelin.Ruian.Query
{
  class RuianKatastry : QueryBase
  {
    private KatastrQueryParams _Params;
    private Action<KatastrData> _LoadCallback;

    // Regulérní výraz odkazu na obec
    private Regex _ObecRegex = new Regex("^/vdp/ruian/obce/", RegexOptions.IgnoreCase);

    /// <summary>
    /// Načítá detailní informace o Katastr
    /// </summary>
    /// <param name="cParams">Parametry pro dotaz</param>
    /// <param name="cLoadCallback">Volaný callback po dokončení parsování zdrojového souboru</param>
    /// <remarks></remarks>
    public RuianKatastry(KatastrQueryParams cParams, Action<KatastrData> cLoadCallback)
    {
      this._Params = cParams;
      this._LoadCallback = cLoadCallback;
    }

    internal void Load()
    {
      if (!CheckInput())
        return;

      using (WebSupport.WebHandler lWebCont = new WebSupport.WebHandler())
      {
        lWebCont.ResultCallback = new Action<string>(ParseQueryOutput);
        lWebCont.Query(CreateParams(CreateQuery()));
      }
    }
    
    /// <summary>
    /// Parsuje HTML source zdroje.
    /// </summary>
    /// <param name="cHtmlSource"></param>
    /// <remarks></remarks>
    private void ParseQueryOutput(string cHtmlSource)
    {
      //Načtení katastru či katastrů
      KatastrData lData = this.ParseSource(this.ReapaireOnClick(cHtmlSource));
      if (_LoadCallback != null)
        _LoadCallback.Invoke(lData);
    }

    /// <summary>
    /// Zformátování parametrů do URL
    /// </summary>
    /// <returns></returns>
    /// <remarks></remarks>
    private string CreateQuery()
    {
      string lRawQuery = string.Format("vyhledej?ob.nazev=&ku.nazev={0}&ku.kod={1}&kug.sort=NAZEV&search=Vyhledat"
        , Uri.EscapeDataString(this._Params.KuNazev ?? string.Empty)
        ,this._Params.KuKod
        );
      if (this._Params.Stranka > 1)
        lRawQuery = string.Format("{0}&kug.page={1}", lRawQuery, this._Params.Stranka);

      string mApiUrl = WebSupport.WebSupp.UrlCombine(QuerySettings.UrlKatastry, lRawQuery);
      return mApiUrl;
    }

    /// <summary>
    /// Parsuje html zdroj stránky a naplní potřebné informace.
    /// </summary>
    /// <param name="cHtmlSource"></param>
    /// <returns></returns>
    /// <remarks></remarks>
    private KatastrData ParseSource(string cHtmlSource)
    {
      KatastrData lData = new KatastrData();

        XHtmlReader lReader = new XHtmlReader();
        XDocument lXDoc = lReader.Read(cHtmlSource);
        if (this.CheckEmptyResult(lXDoc))
        {
            IEnumerable<XElement> lRows = XmlSupport.FindDescendantsByElementName(lXDoc, "tbody");
            List<Katastr> lKus = new List<Katastr>();
            foreach (XElement lXRow in lRows)
            {
                foreach (XElement lXKu in XmlSupport.FindDescendantsByElementName(lXRow, "tr"))
                {
                    Katastr lKu = this.ParseRow(lXKu);
                    lKus.Add(lKu);
                }
            }
            lData.Katastry = lKus;
            lData.PageInfo = this.ParsePageInfo(lXDoc, lKus.Count);
        }
        else
        {
            lData.Katastry = new List<Katastr>();
            lData.PageInfo = new PageInfo();
            lData.Message = "Katastry nenalezeny.";
        }
        return lData;
    }

    /// <summary>
    /// Parsuje tabulkový řádek - jeden záznam KatastrUzemi.
    /// </summary>
    /// <param name="cRowSource"></param>
    /// <returns></returns>
    /// <remarks></remarks>
    private Katastr ParseRow(XElement cRowSource)
    {
      Katastr lKu = new Katastr();
      this.ParseKu(lKu, cRowSource);
      this.ParseObec(lKu, cRowSource);
      return lKu;
    }
    
    /// <summary>
    /// Parsuje záznam katastru o kód a název.
    /// </summary>
    /// <param name="cKu"></param>
    /// <param name="cSource"></param>
    /// <remarks></remarks>
    private void ParseKu(Katastr cKu, XElement cSource)
    {
      IEnumerable<XElement> lTds = XmlSupport.FindDescendantsByElementName(cSource, "td");
      cKu.Kod = Convert.ToInt32(lTds.ElementAt(0).Value);
      cKu.Nazev = lTds.ElementAt(1).Value;
    }

    /// <summary>
    /// Parsuje záznam Obce.
    /// </summary>
    /// <param name="cKu"></param>
    /// <param name="cSource"></param>
    /// <remarks></remarks>
    private void ParseObec(Katastr cKu, XElement cSource)
    {
      // Každá tabulka má odkaz na obec
      XElement lKuRef = XmlSupport.FindDescendantsByElementName(cSource, "a")
          .Where(x => _ObecRegex.IsMatch(x.Attribute("href").Value)).FirstOrDefault();
      if (lKuRef != null)
      {
        cKu.Obec.Kod = Convert.ToInt32(_ObecRegex.Replace(lKuRef.Attribute("href").Value, ""));
        cKu.Obec.Nazev = lKuRef.Value;
      }
    }

    /// <summary>
    /// Ověřuje vstupní parametry - mělo by se předefinovat.
    /// </summary>
    /// <returns></returns>
    /// <remarks></remarks>
    private bool CheckInput()
    {
      StringBuilder lMessage = new StringBuilder();
      if (!this._Params.KuKod.HasValue
        && ((string.IsNullOrWhiteSpace(this._Params.KuNazev))
        || (this._Params.KuNazev.Length < 2)))
        lMessage.AppendLine("Maska pro vyhledání katastrálního území musí minimálně 2 znaky.");

      if (lMessage.Length > 0)
      {
        KatastrData lData = new KatastrData();
        lData.Katastry = new List<Katastr>();
        lData.PageInfo = new PageInfo();
        lData.Message = lMessage.ToString();
        if (_LoadCallback != null)
          _LoadCallback.Invoke(lData);
        return false;
      }
      return true;
    }
  }
}
