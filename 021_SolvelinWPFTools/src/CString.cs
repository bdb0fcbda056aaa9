/*
 * Replaces named placeholders such as {Name} or {Total,8:N2} in a format string with values from
 * key/value pairs, then hands the result to string.Format. Every overload funnels into the
 * provider-and-array overload. Each key is rewritten to a numbered placeholder marked with a bell
 * character, so text that is already rewritten cannot match a later key. The marker is stripped
 * just before the final string.Format call.
 */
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
      string FormatProp = string.Empty;
      int p;
      Regex r;
      int rep_count = 0;
      // Keys go in descending order so that a longer key such as "Name" is rewritten before a
      // prefix of it such as "N", whose pattern would also match "{Name}". The values passed at
      // the end are sorted the same way, so index rep_count lines up with its value.
      foreach (var item in args.OrderByDescending(x => {return x.Key;}))
      {
        // Matches "{", optional spaces, the key, then anything up to the next "}". The key is
        // inserted as regex text.
        r = new Regex(string.Format(@"\{{ *{0}[^}}]*\}}", item.Key));
        Result = r.Replace(Result, m =>
        {
          p = m.Value.IndexOfAny(new[] { ',', ':' });
          // Keeps the alignment and format part from the first ',' or ':' up to but not including
          // the closing brace. For example, "{Count,5:N0}" keeps ",5:N0" and becomes "{\a0,5:N0}"
          // when Count is the first key.
          FormatProp = p > -1 ? m.Value.Substring(p, m.Value.Length - p - 1) : string.Empty;
          return string.Format("{{{0}{1}{2}}}", RepChar, rep_count, FormatProp);
        });
        // Incremented for every key, even one with no match, so numbering stays aligned with the
        // value array.
        rep_count++;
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
