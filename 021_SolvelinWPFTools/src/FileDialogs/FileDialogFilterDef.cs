/*
 * Holds one filter group: a description plus a list of wildcard patterns. Extensions renders the
 * group as "Description|*.a;*.b". Patterns are appended in call order, and duplicates are kept.
 */
using System.Collections.Generic;

namespace Solvelin.WPFTools.FileDialogs
{
  public class FileDialogFilterDef
  {
    #region Properties

    public string Description { get; private set; }

    public string Extensions
    {
      get { return string.Format("{0}|{1}", this.Description, string.Join(";", this._Extensions)); }
    }

    #endregion

    private List<string> _Extensions = new List<string>();

    public FileDialogFilterDef(string cDescription, string cExtension)
    {
      this.Description = cDescription;
      this.AddExtension(cExtension);
    }

    public FileDialogFilterDef(string cDescription, IEnumerable<string> cExtensions)
    {
      this.Description = cDescription;
      foreach (var x in cExtensions)
      {
        this.AddExtension(x);
      }
    }

    public void AddExtension(string cExtension)
    {
      // Normalizes input to a wildcard pattern, so both ".txt" and "txt" become "*.txt".
      if (cExtension.StartsWith("."))
      { this._Extensions.Add(string.Format(@"*{0}", cExtension)); }
      else
      { this._Extensions.Add(string.Format(@"*.{0}", cExtension)); }
    }

    public void AddExtensions(IEnumerable<string> cExtensions)
    {
      foreach (string s in cExtensions)
      {
        this.AddExtension(s);
      }
    }
  }
}
