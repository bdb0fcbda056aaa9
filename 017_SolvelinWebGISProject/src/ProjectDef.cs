using System;
using System.IO;

namespace Solvelin.WebGIS.Project
{
  /// <summary>
  /// One project list entry. The settings-line form is either a bare location, whose name is its
  /// file name, or a quoted name followed by the location.
  /// </summary>
  public class ProjectDef
  {
    public string Name { get; set; }
    public string Location { get; set; }
    public string SettingsEntry
    {
      get
      {
        return CreateSettingsEntry();
      }
    }

    public ProjectDef(string cStringDef)
    {
      Initialize(cStringDef);
   }

    public bool IsValid
    {
      get
      {
        return !String.IsNullOrWhiteSpace(this.Location);
      }

    }

    public ProjectDef(string cName, string cLocation)
    {
      Initialize(cName, cLocation);
    }

    private void Initialize(string cStringDef)
    {
      // A line that starts with a double or single quote holds the quoted name, then the location.
      // "\"My map\" C:\p.xml" gives "My map" and "C:\p.xml"; with no leading quote the whole
      // line is the location.
      string cLine = cStringDef.Trim();
      int nEnd = cLine.Length > 0 && (cLine[0] == '"' || cLine[0] == '\'') ? cLine.IndexOf(cLine[0], 1) : -1;
      if (nEnd > 0)
      {
        Initialize(cLine.Substring(1, nEnd - 1).Trim(), cLine.Substring(nEnd + 1).Trim());
      }
      else { Initialize(Path.GetFileName(cStringDef), cStringDef); }
  }

    private void Initialize(string cName, string cLocation)
    {
      Name = cName;
      Location = cLocation;
    }

    /// <summary>
    /// The name is written only when it differs from the location's file name, so reading the line
    /// back rebuilds the same name and location.
    /// </summary>
    private string CreateSettingsEntry()
    {
      if (Name.Equals(Path.GetFileName(Location), StringComparison.Ordinal))
      {
        return Location;
      }
      return String.Format("\"{0}\" {1}", Name, Location);
    }

  }
}
