/*
 * Collects file-type filters grouped by description and derives the Filter string, the filter
 * index and the default extension for file dialogs. AddExtension and AddExtensions merge into an
 * existing group whose description matches case-insensitively, and otherwise append a new group.
 * When no groups exist, both Filter and DefaultExtension fall back to the "*.*" filter held in
 * _DefaultExtension.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solvelin.WPFTools.FileDialogs
{
  public class FileDialogConfig
  {
    private string _DefaultExtension = "Vše|*.*";
    private int _DefaultExtensionIndex;

    #region Properties

    public string DefaultExtension
    {
      get
      {
        if (FilterDefs == null || FilterDefs.Count == 0) { return ExtractExtension(_DefaultExtension); }
        // Uses the first pattern of the first group.
        return ExtractExtension(FilterDefs.First().Extensions);
      }
    }

    /// <summary>
    /// Takes the text after the last '|', then its first ';'-separated pattern, then the part after
    /// the last dot, and turns "*" into an empty string. For example, "Images|*.png;*.jpg" gives
    /// "*.png", which gives "png". The fallback "Vše|*.*" gives "*", which gives "".
    /// </summary>
    private static string ExtractExtension(string cFilter)
    {
      string cPatterns = cFilter.Substring(cFilter.LastIndexOf('|') + 1);
      string cFirst = cPatterns.Split(';')[0].Trim();
      int nDot = cFirst.LastIndexOf('.');
      string cExt = nDot >= 0 ? cFirst.Substring(nDot + 1) : cFirst;
      return cExt == "*" ? string.Empty : cExt;
    }

    public string Filter
    {
      get
      {
        if (FilterDefs == null || FilterDefs.Count == 0) { return _DefaultExtension; }
          // Each group contributes "Description|patterns", and the groups are joined with '|', the
          // pair format a dialog's Filter expects.
          return string.Join("|", from x in FilterDefs select x.Extensions );
      }
    }

    public int DefaultExtensionIndex
    {
      get
      {
        // Dialog filter indexes start at 1, so any value below 1, including the unset 0, is
        // reported as 1.
        if (_DefaultExtensionIndex < 1)
        { return 1; }
        return _DefaultExtensionIndex;
      }
      set { _DefaultExtensionIndex = value; }
    }

    public bool MultiSelect { get; set; }

    #endregion


    public List<FileDialogFilterDef> FilterDefs { get; private set; }

    /// <summary>
    /// klasický konstruktor
    /// </summary>
    public FileDialogConfig()
    {
      this.FilterDefs = new List<FileDialogFilterDef>();
    }

    public void AddExtension(string cDescription, string cExtension)
    {
      FileDialogFilterDef Def = (from x in this.FilterDefs where x.Description.Equals(cDescription, StringComparison.CurrentCultureIgnoreCase) select x).FirstOrDefault();

      if (Def != null)
      { Def.AddExtension(cExtension); }
      else
      { this.FilterDefs.Add(new FileDialogFilterDef(cDescription, cExtension)); }
    }

    public void AddExtensions(string cDescription, IEnumerable<string> cExtensions)
    {
      FileDialogFilterDef Def = (from x in this.FilterDefs where x.Description.Equals(cDescription, StringComparison.CurrentCultureIgnoreCase) select x).FirstOrDefault();

      if (Def != null)
      { Def.AddExtensions(cExtensions); }
      else
      { this.FilterDefs.Add(new FileDialogFilterDef(cDescription, cExtensions)); }
    }
  }
}
