/*
 * Holds a reusable named-argument formatter and a helper that flattens an exception chain to text.
 * StringFormater keeps a provider, a format string and a key/value dictionary, and passes all
 * three to CString.Format when converted to a string. Every constructor funnels into the
 * three-argument one, which replaces a null format with an empty string and a null dictionary with
 * a new one, so Args is never null after construction.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Solvelin.WPFTools
{
  public class StringFormater
  {
    public IFormatProvider Provider { get; set; }
    public string Format { get; set; }
    public IDictionary<string, object> Args { get; set; }

    public StringFormater() : 
      this(null, null, null) { }
    public StringFormater(IFormatProvider Provider) :
      this(Provider, null, null) { }
    public StringFormater(string Format) :
      this(null, Format, null) { }
    public StringFormater(IFormatProvider Provider, string Format) :
      this(Provider, Format, null) { }
    public StringFormater(string Format, IDictionary<string, object> Args) :
      this(null, Format, Args){ }
    public StringFormater(IFormatProvider Provider, IDictionary<string, object> Args) :
      this(Provider, null, Args) { }
    public StringFormater(IFormatProvider Provider, string Format, IDictionary<string, object> Args)
    {
      this.Provider = Provider;
      this.Format = Format == null ? string.Empty : Format ;
      this.Args = Args == null ? new Dictionary<string, object>() : Args;
    }

    /// <summary>
    /// An existing key keeps its old value; adding the same key again is ignored.
    /// </summary>
    public void AddArg(string Key, object Value)
    {
      if (!Args.ContainsKey(Key))
      {
        Args.Add(Key, Value);
      }
    }
    /// <summary>
    /// Only the key is checked; Value is not compared, and a missing key is ignored.
    /// </summary>
    public void RemoveArg(string Key, object Value)
    {
      if (Args.ContainsKey(Key))
      {
        Args.Remove(Key);
      }
    }

    public override string ToString()
    {
      return CString.Format(Provider, Format, Args);
    }
  }

  public static class Support
  {
    public static string GetExceptionMessages(Exception ex)
    {
      var res = new StringBuilder();
      GetExceptionMessages(ex, res);
      return res.ToString();
    }

    /// <summary>
    /// Outermost message first, one line each: an exception wrapping one inner exception yields two
    /// lines, outer then inner. ex must not be null.
    /// </summary>
    public static void  GetExceptionMessages(Exception ex, StringBuilder TargetSB)
    {
      TargetSB.AppendLine(ex.Message);
      if (ex.InnerException != null)
      {
        GetExceptionMessages(ex.InnerException, TargetSB);
      }
    }
  }
}
