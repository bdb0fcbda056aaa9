/*
 * Shows open and save dialogs configured from a FileDialogConfig. OpenFiles returns a FileInfo for
 * each chosen path, or null when the dialog is not confirmed. SaveContent writes the given bytes
 * to the stream the dialog opens, and does nothing on cancel.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Solvelin.WPFTools.FileDialogs
{
  public class FileDialogHandler
  {
    #region Private properties

    private FileDialogConfig Config { get; set; }

    #endregion

    public IEnumerable<FileInfo> OpenFiles(FileDialogConfig cConfig)
    {
      OpenFileDialog d = new OpenFileDialog();

      d.Filter = cConfig.Filter;
      d.FilterIndex = cConfig.DefaultExtensionIndex;
      d.Multiselect = cConfig.MultiSelect;

      // ShowDialog returns bool?, and a null result is treated like Cancel.
      if (d.ShowDialog() ?? false)
      {
        // The query is deferred, so each FileInfo is created only as the caller enumerates the
        // result.
        return from x in d.FileNames select new FileInfo(x);
      }
      else
      { return null; }
    }

    public void SaveContent(byte[] cFileContent, FileDialogConfig cConfig)
    {
      SaveFileDialog d = new SaveFileDialog();
      
      d.Filter = cConfig.Filter;
      // Is empty when the config's first filter is "*.*", so the dialog then appends no extension.
      d.DefaultExt = cConfig.DefaultExtension;
      if (!(d.ShowDialog() ?? false)) { return; }
      try
      {
        using (Stream a = d.OpenFile())
        {
          a.Write(cFileContent, 0, cFileContent.Length);
          a.Close();
        }
      }
      catch (Exception)
      { throw; }

    }
  }
}
