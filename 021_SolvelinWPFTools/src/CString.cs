using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;


namespace Solvelin.WPFTools
{
  public class CString
  {
    static public string Format(string format, IDictionary<string, object> args)
    {
      return CString.Format(CultureInfo.CurrentCulture, format, args);
    }

    static public string Format(IFormatProvider provider, string format, IDictionary<string, object> args)
    {
      return CString.Format(provider, format
        , (from x in args select new KeyValuePair<string, object>(x.Key, x.Value)).ToArray()
        );
    }

    static public string Format(string format, params KeyValuePair<string, object>[] args)
    {
      return CString.Format(CultureInfo.CurrentCulture, format, args);
    }

    static public string Format(IFormatProvider provider, string format, params KeyValuePair<string, object>[] args)
    {
      const char RepChar = (char)(7); // Bell
      string Result = format;
      string AtomTag = string.Empty;
      string FormatProp = string.Empty;
      int p;
      Regex r;
      int rep_count = 0;
      foreach (var item in args.OrderByDescending(x => {return x.Key;}))
      {
        r = new Regex(string.Format(@"\{{ *{0}[^}}]*\}}", item.Key));
        AtomTag = r.Match(Result).Value;
        p = AtomTag.IndexOf(":");
        FormatProp = p > -1 ? AtomTag.Substring(p, AtomTag.Length - p - 1) : string.Empty;
        Result = r.Replace(Result, string.Format("{{{0}{1}{2}}}", RepChar, rep_count++, FormatProp));
      }

      Result = Result.Replace(string.Format("{{{0}", RepChar), "{");

      return string.Format(provider, Result, (from x in args.OrderByDescending(x => {return x.Key;}) select x.Value).ToArray());
    }

    static public KeyValuePair<string, object> CreatePair(string Key, object Value)
    {
      return new KeyValuePair<string, object>(Key, Value);
    }

  }
}
