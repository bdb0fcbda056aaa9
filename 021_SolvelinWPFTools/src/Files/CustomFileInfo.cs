/*
 * Pairs a file path with the file's full content in bytes, as FileManager.LoadFiles produces it.
 */
namespace Solvelin.WPFTools.Files
{
  public class CustomFileInfo
  {
    #region Properties

    public string FileName { get; set; }

    public byte[] Content { get; set; }

    #endregion

    /// <summary>
    /// klasický konstruktor
    /// </summary>
    public CustomFileInfo(string FileName, byte[] Content)
    {
      this.FileName = FileName;
      this.Content = Content;
    }
  }
}
