/*
 * Shows open and save dialogs and reads or writes whole files as byte arrays. The single-pattern
 * overloads wrap their pattern in an array. LoadFile runs the private LoadFiles with multiselect
 * off and takes the first result or null. The public LoadFiles turns multiselect on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace Solvelin.WPFTools.Files
{
  public static class FileManager
  {

    public static CustomFileInfo LoadFile(FileFilterItem cPattern)
    {
      return FileManager.LoadFile(new FileFilterItem[] { cPattern });
    }

    public static CustomFileInfo LoadFile(IEnumerable<FileFilterItem> cPatterns)
    {
      return LoadFiles(cPatterns, false).FirstOrDefault();
    }

    public static List<CustomFileInfo> LoadFiles(FileFilterItem cPattern)
    {
      return LoadFiles(new FileFilterItem[] { cPattern });
    }

    public static List<CustomFileInfo> LoadFiles(IEnumerable<FileFilterItem> cPatterns)
    {
      return LoadFiles(cPatterns, true);
    }

    private static List<CustomFileInfo> LoadFiles(IEnumerable<FileFilterItem> cPatterns, bool cMultiselect)
    {
      List<CustomFileInfo> ListOfFiles = new List<CustomFileInfo>();
      OpenFileDialog d = new OpenFileDialog();
      d.Filter = CreateFilter(cPatterns);
      d.Multiselect = cMultiselect;
      byte[] buffer = null;

      // On cancel the list is empty, which makes LoadFile return null.
      if (!(d.ShowDialog() ?? false)) { return ListOfFiles; }

      foreach (string s in d.FileNames)
      {
        try
        {
          using (FileStream a = File.OpenRead(s))
          {
            // Reads the whole file into one buffer sized to the file length, so memory use grows
            // with file size.
            buffer = new byte[a.Length];
            a.Read(buffer, 0, Convert.ToInt32(a.Length));
            a.Close();
            ListOfFiles.Add(new CustomFileInfo(s, buffer));
          }
        }
        catch (Exception)
        { throw; }
      }
      return ListOfFiles;
    }

    public static bool? SaveFile(byte[] cFileContent, FileFilterItem cPattern, string cDefaultFileExtent)
    {
      return FileManager.SaveFile(cFileContent, new FileFilterItem[] { cPattern }, cDefaultFileExtent);
    }

    public static bool? SaveFile(byte[] cFileContent, IEnumerable<FileFilterItem> cPatterns, string cDefaultFileExtent)
    {
      // Returns null for null content without showing a dialog, null when the dialog is cancelled,
      // and true after the bytes are written.
      if (cFileContent != null)
      {
        SaveFileDialog d = new SaveFileDialog();
        d.DefaultExt = cDefaultFileExtent;
        d.Filter = CreateFilter(cPatterns);
        if (!(d.ShowDialog() ?? false)) { return null; }
        try
        {
          using (Stream a = d.OpenFile())
          {
            a.Write(cFileContent, 0, cFileContent.Length);
            a.Close();
          }
          return true;
        }
        catch (Exception)
        { throw; }
      }
      else { return null; }
    }

    private static string CreateFilter(IEnumerable<FileFilterItem> cPatterns)
    {
      if (cPatterns != null)
      {
        // Each entry becomes "Name |namePattern.extension", and entries are joined with '|'. For
        // example, ("Text", "*", "txt") gives "Text |*.txt". The space before '|' is part of the
        // shown label.
        return string.Join("|", from x in cPatterns select string.Format("{0} |{1}.{2}", x.Name, x.FileNamePattern, x.FileExtensionPattern));
      }
      // A null pattern list falls back to a single all-files filter.
      return "Všechny soubory |*.*";
    }
  }
}
