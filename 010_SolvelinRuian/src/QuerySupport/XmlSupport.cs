using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Solvelin.Ruian.QuerySupport
{
  /// <summary>
  /// Třída implementující útilitární funkce nad XML z hlediska parsování RUIAN dad
  /// </summary>
  /// <remarks></remarks>
  static class XmlSupport
  {
    #region --- Vyhledávání v prvcích

    /// <summary>
    /// Vyhledá všechny elementy zadaného jména ve zdrojovém XDocument
    /// </summary>
    /// <param name="cDocument"></param>
    /// <param name="cElementName"></param>
    /// <returns></returns>
    /// <remarks></remarks>
    internal static IEnumerable<XElement> FindDescendantsByElementName(this XDocument cDocument, string cElementName)
    {
      return cDocument.Descendants().Where(x => x.Name.LocalName.Equals(cElementName, StringComparison.InvariantCultureIgnoreCase));
    }

    /// <summary>
    /// Vyhledá všechny elementy zadaného jména ve zdrojovém XElement
    /// </summary>
    /// <param name="cElement"></param>
    /// <param name="cElementName"></param>
    /// <returns></returns>
    /// <remarks></remarks>
    internal static IEnumerable<XElement> FindDescendantsByElementName(this XElement cElement, string cElementName)
    {
      return cElement.Descendants().Where(x => x.Name.LocalName.Equals(cElementName, StringComparison.InvariantCultureIgnoreCase));
    }

    /// <summary>
    /// Vyhledá první element zadaného jména ve zdroji.
    /// </summary>
    /// <param name="cElement"></param>
    /// <param name="cElementName"></param>
    /// <returns></returns>
    /// <remarks></remarks>
    internal static XElement FindDescendantByElementName(this XElement cElement, string cElementName)
    {
      return FindDescendantsByElementName(cElement, cElementName).FirstOrDefault();
    }

    /// <summary>
    /// Z výčtu elementů vyhledá vždy jen ty, které odpovídají zadané hodnotě.
    /// POZOR - porovnávání jen podle hodnoty délky cElementValue.
    /// </summary>
    /// <param name="cElements"></param>
    /// <param name="cElementValue"></param>
    /// <returns></returns>
    /// <remarks></remarks>
    internal static IEnumerable<XElement> FindXElementsByValue(IEnumerable<XElement> cElements, string cElementValue)
    {
      return cElements.Where(x => x.Value.Length >= cElementValue.Length).Where(x => x.Value.Substring(0, cElementValue.Length).Equals(cElementValue, StringComparison.InvariantCultureIgnoreCase));
    }

    /// <summary>
    /// Z výčtu elementů vyhledá vždy jen ty, které odpovídají zadané hodnotě.
    /// POZOR - porovnávání jen podle hodnoty délky cElementValue.
    /// </summary>
    /// <param name="cElement"></param>
    /// <param name="cElementValue"></param>
    /// <returns></returns>
    /// <remarks></remarks>
    internal static IEnumerable<XElement> FindXElementsByValue(XElement cElement, string cElementValue)
    {
      return FindXElementsByValue(cElement.Elements(), cElementValue);
    }

    /// <summary>
    /// Z výčtu elementů vyhledá vždy jen ty, které odpovídají zadané hodnotě.
    /// POZOR - porovnávání jen podle hodnoty délky cElementValue.
    /// </summary>
    /// <param name="cElements"></param>
    /// <param name="cElementValue"></param>
    /// <returns></returns>
    /// <remarks></remarks>
    internal static XElement FindXElementByValue(this IEnumerable<XElement> cElements, string cElementValue)
    {
      return FindXElementsByValue(cElements, cElementValue).FirstOrDefault();
    }

    /// <summary>
    /// Vyhledá první Attribute atributu v zadaném elementu podle jména.
    /// </summary>
    /// <param name="cElement"></param>
    /// <param name="cAttributeName"></param>
    /// <returns></returns>
    /// <remarks></remarks>
    internal static XAttribute FindAttributeByName(XElement cElement, string cAttributeName)
    {
      return cElement.Attributes().Where(x => x.Name.LocalName.Equals(cAttributeName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
    }

    /// <summary>
    /// Vyhledá první Attribute atributu v zadaném elementu podle začátku hodnoty.
    /// </summary>
    /// <param name="cElement"></param>
    /// <param name="cAttributeValue"></param>
    /// <returns></returns>
    /// <remarks></remarks>
    internal static XAttribute FindAttributeByValue(XElement cElement, string cAttributeValue)
    {
      return cElement.Attributes().Where(x => x.Value.Length >= cAttributeValue.Length && x.Value.Substring(0, cAttributeValue.Length).Equals(cAttributeValue, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
    }

    #endregion
  }
}
