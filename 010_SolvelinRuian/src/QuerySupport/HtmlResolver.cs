using System;
using System.Reflection;
using System.Xml;

namespace Solvelin.Ruian.QuerySupport
{
  /// <summary>
  /// Metoda GetEntity vrací XML potřebný pro parsování HTML source v XHTML formátu.
  /// Resolver bere reference na textové entity z HTML zdrojů a mapuje je na XML objekty.
  /// XHTML-symbol-ent.xhtm
  /// </summary>
  public class HtmlResolver : XmlResolver
  {
    private string _XmlNamespaceName = "urn:XHTMLEntities";

    /// <summary>
    /// OVerriding metody XMLResolveru pro načítání externích entit - v tomto případě
    /// textových řetězců xml v xhtml
    /// </summary>
    /// <param name="absoluteUri"></param>
    /// <param name="role"></param>
    /// <param name="ofObjectToReturn"></param>
    /// <returns></returns>
    /// <remarks></remarks>
    public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
    {
      if ((absoluteUri.AbsoluteUri.Equals(this._XmlNamespaceName, StringComparison.OrdinalIgnoreCase)))
      {
        return Assembly.GetExecutingAssembly().GetManifestResourceStream("Solvelin.Ruian.QuerySupport.xhtml-symbol.ent");
      }
      return null;
    }

    public override Uri ResolveUri(Uri baseUri, string relativeUri)
    {
      // return a special Uri for the DOCTYPE in the source XML
      if ((relativeUri.Equals("-//W3C//DTD XHTML 1.0 Transitional//EN", StringComparison.OrdinalIgnoreCase)
                  || relativeUri.Equals("-//W3C//DTD XHTML 1.0 Strict//EN", StringComparison.OrdinalIgnoreCase)
                  || relativeUri.Equals("-//W3C//DTD XHTML 1.0 Frameset//EN", StringComparison.OrdinalIgnoreCase)
                  || relativeUri.Equals("-//W3C//DTD XHTML 1.1//EN", StringComparison.OrdinalIgnoreCase)))
      {
        return new Uri(this._XmlNamespaceName);
      }
      return base.ResolveUri(baseUri, relativeUri);
    }
  }
}
