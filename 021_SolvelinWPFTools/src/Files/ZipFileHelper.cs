/*
 * Detects ".zip" anywhere in a path, ignoring case, and cuts the path just after the first
 * occurrence. For example, "data/archive.zip/inner.txt" gives "data/archive.zip".
 */
namespace Solvelin.WPFTools.Files
{
  public static class ZipFileHelper
  {
    static private string _ZipExt = ".zip";

    static public bool IsZipFileName(string cFileName)
    {
      return cFileName.ToLower().Contains(_ZipExt);
    }

    /// <summary>
    /// Expects a name for which IsZipFileName is true.
    /// </summary>
    static public string GetZipFileName(string cFileName)
    {
      return cFileName.Substring(0, cFileName.ToLower().IndexOf(_ZipExt) + _ZipExt.Length);
    }
  }
}
