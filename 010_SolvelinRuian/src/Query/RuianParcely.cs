/*
 * Searches parcels by cadastral area code, numbering kind, stem number and subdivision, and
 * produces a ParcelaData holding one Parcela per result row (only KnId filled) plus paging info.
 * Load validates the parameters first; if they are invalid, the callback gets an empty result
 * carrying the messages and no request is sent. Otherwise the query URL goes through WebHandler,
 * and ParseQueryOutput parses the returned HTML and passes the result to the same callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Solvelin.Ruian.Model;
using Solvelin.Ruian.QuerySupport;
using Solvelin.Ruian.Support;
using Solvelin.Ruian.WebSupport;

namespace Solvelin.Ruian.Query
{
    /// <summary>
    /// Provádí dotaz na parcely RUIAN.
    /// Výstupem je seznam parcel s jejich identifikátorem.
    /// Vyhledávání je pomocí katastrálního území, druhu číslování, kmenového čísla a poddělení parcely.
    /// </summary>
    class RuianParcely : QueryBase
    {
        private ParcelaQueryParams _Params;
        private Action<ParcelaData> _LoadCallback;

        /// <summary>
        /// Anchored, case-insensitive prefix of parcel detail links. ParseKnId uses it both to pick
        /// the link and to strip it, leaving the numeric id.
        /// </summary>
        private Regex _KnIdRegex = new Regex("^/vdp/ruian/parcely/", RegexOptions.IgnoreCase);

        public RuianParcely(ParcelaQueryParams cParams, Action<ParcelaData> cLoadCallback)
        {
            _Params = cParams;
            _LoadCallback = cLoadCallback;
        }

        internal void Load()
        {
            // CheckInput has already reported invalid input through the callback, so returning
            // here sends no request.
            if (!CheckInput())
            {
                return;
            }
            using (WebHandler _handler = new WebHandler())
            {
                _handler.ResultCallback = ParseQueryOutput;
                _handler.Query(CreateParams(CreateQuery()));
            }
        }

        private void ParseQueryOutput(string cHtmlSource)
        {
            ParcelaData _result = ParseSource(ReapaireOnClick(cHtmlSource));
            //vracení výsledků
            if (_LoadCallback != null)
            {
                _LoadCallback(_result);
            }
        }

        private string CreateQuery()
        {
            // Null values format as empty text. For example, PodCis null gives "pa.podCis=", while
            // KmCis 125 gives "pa.kmCis=125".
            string _query = string.Format("vyhledej?ob.nazev=&ku.kod={0}&pa.druhCislovaniPa={1}&pa.kmCis={2}&pa.podCis={3}&pag.sort={4}&search=Vyhledat",
                new object[] { _Params.KuKod, _Params.DruhCislovani, _Params.KmCis, _Params.PodCis, _Params.PagSort });

            // Stranka 0 or 1 leaves out pag.page; Stranka 3 appends "&pag.page=3".
            if (_Params.Stranka > 1)
            {
                _query = string.Format("{0}&pag.page={1}", _query, _Params.Stranka);
            }

            return WebSupp.UrlCombine(QuerySettings.UrlParcely, _query);
        }

        private ParcelaData ParseSource(string cHtmlSource)
        {
            var _reslut = new ParcelaData();
            //převést html to xml
            var _xreader = new XHtmlReader();
            var _source = _xreader.Read(cHtmlSource);
            // When CheckEmptyResult returns true the rows are read. Otherwise the result is an
            // empty list, a default PageInfo and a not-found message.
            if (CheckEmptyResult(_source) == true)
            {
                IEnumerable<XElement> _content = _source.FindDescendantsByElementName("tbody");

                //jednotlivé záznamy
                var _list = new List<Parcela>();

                // Every tr in every tbody becomes one Parcela, including rows with no parcel link,
                // whose KnId then stays at its default.
                foreach (var _element in _content)
                {
                    var _rows = _element.FindDescendantsByElementName("tr");
                    foreach (var _typed in _rows)
                    {
                        var _item = ParseRow(_typed);
                        _list.Add(_item);
                    }
                }
                _reslut.Parcely = _list;
                // ParsePageInfo gets the number of rows parsed from this page along with the
                // document.
                _reslut.PageInfo = ParsePageInfo(_source, _list.Count);
            }
            else
            {
                _reslut.Parcely = new List<Parcela>();
                _reslut.PageInfo = new PageInfo();
                _reslut.Message = "Parcely nenalezeny.";
            }

            return _reslut;
        }

        private Parcela ParseRow(XElement cRowSource)
        {
            var _result = new Parcela();
            ParseKnId(_result, cRowSource);
            return _result;
        }

        private void ParseKnId(Parcela cParcela, XElement cSource)
        {
            // Picks the first anchor whose href starts with the parcel prefix:
            // "/vdp/ruian/parcely/4567" leaves "4567", which gives KnId 4567. A remainder that is
            // not an integer makes Convert.ToInt64 throw.
            var _xkn = (from _x in cSource.FindDescendantsByElementName("a")
                        where _KnIdRegex.IsMatch(_x.Attribute("href").Value)
                        select _x).FirstOrDefault();


            if (_xkn != null)
            {
                cParcela.KnId = Convert.ToInt64(_KnIdRegex.Replace(_xkn.Attribute("href").Value, ""));
            }

        }

        /// <summary>
        /// Kontroluje vstupní data před povedením dotazu.
        /// </summary>
        private bool CheckInput()
        {
            // Gathers every validation message, one per line, so all problems are reported
            // together. KmCis must be 1–99999 and PodCis, when set, 1–999; a null PodCis passes.
            StringBuilder _builder = new StringBuilder();

            //kmenové rozmezí
            if (_Params.KmCis < 1 || _Params.KmCis > 99999)
            {
                _builder.AppendLine("Kmenové číslo parcely musí být číselná hodnota o maximálním počtu číslic 5.");
            }

            if( _Params.PodCis.HasValue == true)
            {
                if ((_Params.PodCis >= 1 && _Params.PodCis <= 999) == false)
                {
                    _builder.AppendLine("Poddělení čísla parcely musí být číselná hodnota o maximálním počtu číslic 3.");
                }
            }

            if (_builder.Length > 0)
            {
                // On failure the callback gets an empty ParcelaData with the messages, the same
                // shape as a not-found result.
                var _result = new ParcelaData();
                _result.Parcely = new List<Parcela>();
                _result.PageInfo = new Model.PageInfo();
                _result.Message = _builder.ToString();
                if (_LoadCallback != null)
                {
                    _LoadCallback(_result);
                }
                return false;
            }

            return true;
        }
    }
}
