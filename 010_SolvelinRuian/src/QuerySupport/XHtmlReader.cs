/*
 * Parses an XHTML page string into an XDocument that the query classes search. Null or empty input
 * yields an empty XDocument with no root, which CheckEmptyResult reports as no data.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace Solvelin.Ruian.QuerySupport
{
    class XHtmlReader
    {
    /// <summary>
    /// Metoda čte XHtml zdrojový kód do XML objektu, kde vytaháváme informace pro naplnění
    /// objektových modelů.
    /// </summary>
    /// <param name="cXHtmlSource"></param>
    /// <returns></returns>
    /// <remarks></remarks>
        internal XDocument Read(string cXHtmlSource)
        {
            if (string.IsNullOrEmpty(cXHtmlSource))
                return new XDocument();
            // Removes whitespace between '/' and '>', so "<br / >" becomes "<br />" before XML
            // parsing.
            string lXml = _InvalidElementRegex.Replace(cXHtmlSource, @"/>");
            XDocument lXDoc = null;
            using (MemoryStream lRdStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(lXml)))
            {
                // HtmlResolver maps the XHTML doctype identifiers to an embedded entity file, so
                // named HTML entities resolve while DTD parsing is on. MaxCharactersFromEntities
                // caps how far entities may expand.
                XmlReaderSettings lSettings = new XmlReaderSettings() {
            XmlResolver = new HtmlResolver(),
            DtdProcessing = DtdProcessing.Parse,
            MaxCharactersFromEntities = 10000000,
            IgnoreComments = true, IgnoreProcessingInstructions = true
        };
        XmlReader lXReader = XmlReader.Create(lRdStream, lSettings);
        try
        {
          lXDoc = XDocument.Load(lXReader, LoadOptions.PreserveWhitespace);
        }
        finally
        {
          // The reader is disposed even if Load throws, but the parse error itself still
          // propagates to the caller.
          lXReader.Dispose();
        }
      }
            return lXDoc;
        }

        private Regex _InvalidElementRegex = new Regex("/[ \n\r\t]+>");
    }
}
