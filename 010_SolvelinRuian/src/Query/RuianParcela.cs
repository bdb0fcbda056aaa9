/*
 * Loads the detail page of one parcel by its KnId, copies labelled table values from the returned
 * HTML into the given Parcela, and passes that same instance to the callback. LoadDetails builds
 * the URL and runs the request through WebHandler with ParseSource as the result handler.
 * ParseSource finds each label cell by its text, and a dedicated parser reads the cell that
 * follows it. The Parcela is changed in place, so a field whose label is absent keeps its earlier
 * value.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Solvelin.Ruian.Model;
using Solvelin.Ruian.QuerySupport;
using Solvelin.Ruian.WebSupport;

namespace Solvelin.Ruian.Query
{
    class RuianParcela : QueryBase
    {
        /// <summary>
        /// The caller's object: its KnId selects the page, ParseSource writes into it, and this
        /// same instance is handed to _LoadCallback.
        /// </summary>
        private Parcela _Parcela;
        private Action<Parcela> _LoadCallback;

        /// <summary>
        /// Matches an optional sign and digits, then optionally any one character followed by more
        /// digits; ParseVymera keeps only the first match.
        /// </summary>
        private Regex _NumRegex = new Regex("[-+]?\\d+(.\\d+)?");

        public RuianParcela(Parcela cParcela, Action<Parcela> cLoadCallback)
        {
            _Parcela = cParcela;
            _LoadCallback = cLoadCallback;
        }

        internal void LoadDetails()
        { 
            // KnId 123 gives "/123", which is appended to QuerySettings.UrlParcely.
            var _cisloParams = string.Format("/{0}", _Parcela.KnId);
            var _mesto = Solvelin.Ruian.WebSupport.WebSupp.UrlCombine(QuerySettings.UrlParcely, _cisloParams);
            using (Solvelin.Ruian.WebSupport.WebHandler _handler = new Solvelin.Ruian.WebSupport.WebHandler())
            {
                // The callback is set before Query so that the response text reaches ParseSource.
                _handler.ResultCallback = ParseSource;
                _handler.Query(CreateParams(_mesto));
            }
        }

        private void ParseSource(string cHtmlSource)
        {
            var _xreader = new XHtmlReader();
            // ReapaireOnClick runs on the raw HTML before XHtmlReader turns it into an XML tree.
            var _xSource = _xreader.Read(ReapaireOnClick(cHtmlSource));

            // Deferred query over every td in the document, so each lookup walks the tree again. A
            // label that is not found gives null, and each Parse method then leaves the Parcela
            // untouched.
            var _tdList = (from _x in _xSource.Descendants()
                          where _x.Name.LocalName.Equals("td", StringComparison.InvariantCultureIgnoreCase)
                          select _x);

            //Obec
            var _item = _tdList.FindXElementByValue("Obec");
            // ParseObec writes through Parcela.Ku.Obec, so Ku and Obec must already exist on the
            // passed object.
            ParseObec(_Parcela, _item);
            //katastrální území
            _item = _tdList.FindXElementByValue("Katastrální území");
            ParseKu(_Parcela, _item);
            //kmenové číslo
            _item = _tdList.FindXElementByValue("Kmenové číslo / poddělení");
            ParseCislo(_Parcela, _item);
            //druh pozemku
            _item = _tdList.FindXElementByValue("Druh pozemku");
            ParseDruh(_Parcela, _item);
            //výměra
            _item = _tdList.FindXElementByValue("Výměra parcely");
            ParseVymera(_Parcela, _item);
            //využití
            _item = _tdList.FindXElementByValue("Způsob využití");
            ParseVyuziti(_Parcela, _item);
            //ochrana
            _item = _tdList.FindXElementByValue("Způsoby ochrany");
            ParseOchrana(_Parcela, _item);

            //def body
            _Parcela.DefinicniBod = ParseDefBod(_xSource);
            
            // The callback is optional; without one, the results stay only in the passed Parcela.
            if (_LoadCallback != null)
            {
                _LoadCallback(_Parcela);
            }
        }

        private void ParseObec(Parcela cParcela, XElement cHeader)
        {
            if (cHeader != null)
            {
                // The value is the cell right after the label. The name is the link text and the
                // code is the href part after the last slash: an href ending "/500011" gives Kod
                // 500011. A non-numeric tail makes Convert.ToInt32 throw.
                var _xdata = cHeader.ElementsAfterSelf().FirstOrDefault();
                if (_xdata != null)
                {
                    var _xlink = _xdata.FindDescendantByElementName("a");
                    if (_xlink != null)
                    {
                        cParcela.Ku.Obec.Nazev = _xlink.Value;
                        var _href = _xlink.Attribute("href").Value;
                        cParcela.Ku.Obec.Kod = Convert.ToInt32(_href.Substring(_href.LastIndexOf("/") + 1));
                    } 
                }
            }
        }

        private void ParseKu(Parcela cParcela, XElement cHeader)
        {
            if (cHeader != null)
            {
                // Same cell layout as ParseObec, but the name and code go onto Ku itself.
                var _xdata = cHeader.ElementsAfterSelf().FirstOrDefault();
                if (_xdata != null)
                {
                    var _xlink = _xdata.FindDescendantByElementName("a");
                    if (_xlink != null)
                    {
                        cParcela.Ku.Nazev = _xlink.Value;
                        var _href = _xlink.Attribute("href").Value;
                        cParcela.Ku.Kod = Convert.ToInt32(_href.Substring(_href.LastIndexOf("/") + 1));
                    }
                }
            }
        }

        private void ParseCislo(Parcela cParcela, XElement cHeader)
        {
            if (cHeader != null)
            {
                var _xdata = cHeader.ElementsAfterSelf().FirstOrDefault();
                if (_xdata != null)
                {
                    // Splits stem from subdivision. "abc 125/3" gives DruhCislovani 1, Cislo 125
                    // and Poddeleni 3. "125" gives DruhCislovani 2 and Cislo 125, and Poddeleni is
                    // left unchanged.
                    var _rawVal = _xdata.Value.Split('/');
                    var _knVal = _rawVal[0].Split(' ');
                    if (_knVal.Length > 1)
                    {
                        //druh číslování
                        cParcela.DruhCislovani = 1;//katastr + parcelní
                        cParcela.Cislo = Convert.ToInt32(_knVal[1]);
                    }
                    else
                    {
                        //druh číslování
                        cParcela.DruhCislovani = 2;//pouze KN
                        cParcela.Cislo = Convert.ToInt32(_knVal[0]);
                    }

                    if (_rawVal.Length > 1)
                    {
                        cParcela.Poddeleni = Convert.ToInt32(_rawVal[1]);
                    }
                }                
            }
        }

        private void ParseDruh(Parcela cParcela, XElement cHeader)
        {
            if (cHeader != null)
            {
                var _xdata = cHeader.ElementsAfterSelf().FirstOrDefault();
                if (_xdata != null)
                {
                    // Takes the whole text of the following cell, including text of any nested
                    // elements.
                    cParcela.Druh = _xdata.Value;
                }
            }
        }

        private void ParseVymera(Parcela cParcela, XElement cHeader)
        {
            if (cHeader != null)
            {
                var _xdata = cHeader.ElementsAfterSelf().FirstOrDefault();
                if (_xdata != null)
                {
                    // Whitespace between digits is removed first, so "1 234" becomes "1234" and
                    // converts to 1234 using the current culture. No match leaves Vymera
                    // unchanged.
                    var _match = _NumRegex.Match(Regex.Replace(_xdata.Value, "(?<=\\d)\\s+(?=\\d)", ""));
                    if (_match.Success)
                    {
                        cParcela.Vymera = Convert.ToDouble(_match.Value);
                    }
                }
            }
        }

        private void ParseVyuziti(Parcela cParcela, XElement cHeader)
        {
            if (cHeader != null)
            {
                var _xdata = cHeader.ElementsAfterSelf().FirstOrDefault();
                if (_xdata != null)
                {
                    cParcela.Vyuziti = _xdata.Value;
                }
            }
        }

        private void ParseOchrana(Parcela cParcela, XElement cHeader)
        {
            if (cHeader != null)
            {
                var _xdata = cHeader.ElementsAfterSelf().FirstOrDefault();
                if (_xdata != null)
                {
                    // Like ParseDruh and ParseVyuziti, this stores the raw text of the following
                    // cell.
                    cParcela.Ochrana = _xdata.Value;
                }
            }
        }
    }
}
