/*
 * Describes a link by URI string, display name and description; IsValid only checks that the URI
 * string is not blank.
 */
using System;
using System.Windows;
using System.IO;

namespace Solvelin.WPFTools.Common
{
  public class UriDef
  {
    public string     Name { get; set; }
    public string UriString { get; set; }
    public string Description { get; set; }

    public bool IsValid
    {
      get { return !String.IsNullOrWhiteSpace(UriString); }
    }

    public UriDef(string cUriString, string cDescription)
    {
      // Name defaults to the last path segment, so "C:\docs\a.txt" gives "a.txt".
      Name = Path.GetFileName(cUriString);
      UriString = cUriString;
      Description = cDescription;
    }

    public UriDef(string cUriString, string cName, string cDescription)
    {
      UriString   = cUriString;
      // A blank name falls back to the whole URI string.
      Name        = String.IsNullOrWhiteSpace(cName) ? cUriString : cName;
      Description = cDescription;
    }
  }
}
