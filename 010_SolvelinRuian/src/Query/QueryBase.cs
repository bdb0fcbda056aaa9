using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Solvelin.Ruian.Model;
using Solvelin.Ruian.QuerySupport;

namespace Solvelin.Ruian.Query
{
  abstract class QueryBase : WebSupport.WebPoint
  {
    private Regex _PageInfoRegex = new Regex(@"([0-9])+");
    private Regex _PageInfoReplaceRegex = new Regex(@"[ \t\s]");
    private Regex _NumRegex = new Regex(@"[-+]?\d+(.\d+)?");
    private int _ItemsPerPage = 20;

    #region "--- Shared funkce nad XML ----"

    /// <summary>
    /// Parsuje potřebné údaje pro využití stránkování
    /// </summary>
    /// <param name="cXDoc"></param>
    /// <param name="cAltTotalItems"></param>
    /// <returns></returns>
    /// <remarks></remarks>
    protected PageInfo ParsePageInfo(XDocument cXDoc, int cAltTotalItems)
    {
      XElement lResult = XmlSupport.FindXElementByValue(cXDoc.Descendants(), "Zobrazeny záznamy");
      PageInfo mPageInfo = new PageInfo();
      if ((lResult != null))
      {
        //1) Z výrazu se vyčtou hodnoty, které popisují zobrazené a celkové potažmo posledně dostupné stránky.
        MatchCollection lMcso = this._PageInfoRegex.Matches(this._PageInfoReplaceRegex.Replace(lResult.Value, ""));
        int lFromItem = Convert.ToInt32(lMcso[0].Value);
        int lToItem = Convert.ToInt32(lMcso[1].Value);
        int lTotalItems = Convert.ToInt32(lMcso[2].Value);
        int lCurrItems = lToItem - lFromItem + 1;
        int lCurrPage = Convert.ToInt32(Math.Ceiling((double)lToItem / (double)_ItemsPerPage));
        int lLastPage = Convert.ToInt32(Math.Ceiling((double)lTotalItems / (double)_ItemsPerPage));

        //2) Výsledky si uloží do objektu pro snažší práci se stránkami.
        mPageInfo.CurrPage = lCurrPage;
        mPageInfo.CurrPageItems = lCurrItems;
        mPageInfo.LastPage = lLastPage;
        mPageInfo.TotalItems = lTotalItems;
        mPageInfo.ItemsPerPage = this._ItemsPerPage;
      }
      else
      {
        mPageInfo.CurrPage = 1;
        mPageInfo.CurrPageItems = cAltTotalItems;
        mPageInfo.LastPage = 1;
        mPageInfo.TotalItems = cAltTotalItems;
        mPageInfo.ItemsPerPage = this._ItemsPerPage;
      }
      return mPageInfo;
    }

    /// <summary>
    /// Parsuje souřadnice definičního bodu
    /// </summary>
    /// <param name="cXDoc"></param>
    /// <returns></returns>
    /// <remarks></remarks>
    protected DefinicniBod ParseDefBod(XDocument cXDoc)
    {
      XElement lXRes = XmlSupport.FindXElementByValue(cXDoc.Descendants(), "Definiční bod");
      DefinicniBod lDefBod = null;
      if ((lXRes != null))
      {
        string[] lSplit = lXRes.Value.Split(':');
        if (lSplit.Length > 2)
        {
          string mYString = _NumRegex.Match(lSplit[1].Replace(",", ".")).Value;
          string mXString = _NumRegex.Match(lSplit[2].Replace(",", ".")).Value;
          lDefBod = new DefinicniBod()
          {
            X = -1 * Convert.ToDouble(mYString, CultureInfo.InvariantCulture),
            Y = -1 * Convert.ToDouble(mXString, CultureInfo.InvariantCulture)
          };
        }
      }
      return lDefBod;
    }

    #endregion

    /// <summary>
    /// Kontroluje zda je v poli Value prázdného návratu honota pro prázdný výsledek. 
    /// </summary>
    /// <param name="cXDoc"></param>
    /// <returns></returns>
    /// <remarks></remarks>
    protected bool CheckEmptyResult(XDocument cXDoc)
    {
      IEnumerable<XElement> lTds = XmlSupport.FindDescendantsByElementName(cXDoc, "td");
      XElement lEmptyVal = XmlSupport.FindXElementByValue(lTds, "Nebyla nalezena žádná data");
      return lEmptyVal == null && cXDoc.Root != null;
    }

    /// <summary>
    /// U vyhledaného klíče onclick odstraní mezery aby další logika mohla korektně
    /// vracet XML
    /// </summary>
    /// <param name="cSource"></param>
    protected string ReapaireOnClick(string cSource)
    {
      return QuerySupport.XHtmlHelper.RepairOnclick(cSource);
    }
  }
}
