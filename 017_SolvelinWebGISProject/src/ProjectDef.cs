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
      // Double quotes become single quotes so both quote styles split the same way. "\"My map\"
      // C:\p.xml" gives "My map" and "C:\p.xml"; with no quotes there is one part and the whole
      // line is the location.
      string[] vPrts = cStringDef.Replace('"', '\'').Split(new[] { '\'' }, StringSplitOptions.RemoveEmptyEntries);
      if (vPrts.Length > 1)
      {
        Initialize(vPrts[0].Trim(), vPrts[1].Trim());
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
      if (Name.Equals(Path.GetFileName(Location), StringComparison.CurrentCultureIgnoreCase))
      {
        return Location;
      }
      return String.Format("\"{0}\" {1}", Name, Location);
    }

  }
}
