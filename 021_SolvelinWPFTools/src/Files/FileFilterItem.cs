/*
 * Describes one dialog filter entry: a display name, a file-name wildcard and an extension.
 * FileManager combines these into its filter string.
 */
namespace Solvelin.WPFTools.Files
{
  public class FileFilterItem
  {
    #region Properties

    public string Name { get; set; }
    public string FileNamePattern { get; set;}
    public string FileExtensionPattern { get; set; }

    #endregion
    
    /// <summary>
    /// Uses "*" as the name pattern, so the entry matches every file with the given extension.
    /// </summary>
    public FileFilterItem(string cName, string cFileExtensionPattern)
      : this(cName, "*", cFileExtensionPattern) { }

    public FileFilterItem(string cName, string cFileNamePattern, string cFileExtensionPattern)
    {
      Name = cName;
      FileNamePattern = cFileNamePattern;
      FileExtensionPattern = cFileExtensionPattern;
    }
  }
}
