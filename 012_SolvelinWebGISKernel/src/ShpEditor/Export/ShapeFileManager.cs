/*
 * Writes an in-memory set of named files either to disk or into a zip archive, and shows Save
 * dialogs that return either a shapefile path or a target folder. SaveData combines the target
 * path with each key. It then either updates the matching archive entry or writes a plain file.
 * The parameterless PickFileName uses a placeholder file name and extension so that a Save dialog
 * can return a folder.
 */
using Solvelin.WPFTools.Files;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Solvelin.WebGIS.Kernel.ShpEditor.Export
{
    internal static class ShapeFileManager
    {
        /// <summary>
        /// Returns the full paths written so far. On the first failure it stops, keeps those paths
        /// and puts the exception text in cErrMessage. A blank folder writes nothing and returns an
        /// empty list with no message.
        /// </summary>
        internal static List<string> SaveData(string cFolder, ShapeFileData cData, out string cErrMessage)
        {
            cErrMessage = string.Empty;

            List<string> pFiles = new List<string>(); 
            
            try
            {
                if (!string.IsNullOrWhiteSpace(cFolder))
                {
                    string pFName;
                    foreach(var pKeyVal in cData)
                    {
                        pFName=Path.Combine(cFolder, pKeyVal.Key);

                        // The check is made on the target path, not on pFName, so all entries of
                        // one call go either into the archive or to plain files.
                        if (ZipFileHelper.IsZipFileName(cFolder))
                            WriteToZip(pFName, pKeyVal.Value);
                        else
                            File.WriteAllBytes(pFName, pKeyVal.Value);

                        pFiles.Add(pFName);
                    }
                }                
            }
            catch (Exception cEx)
            {                
                cErrMessage = cEx.Message;
            }

            return pFiles;        
        }
            /// <summary>
            /// The archive is opened, updated and saved once per file, so a set of four files
            /// rewrites it four times. UpdateEntry replaces an entry that has the same name.
            /// </summary>
            static void WriteToZip(string cFileName, byte[] cData)
            {
                string pZipFileName = ZipFileHelper.GetZipFileName(cFileName);
                // The entry name is whatever follows the archive path. For example,
                // "C:\out.zip\roads.shp" with archive "C:\out.zip" gives "\roads.shp".
                string pEntryName = cFileName.Substring(pZipFileName.Length);

                using(Ionic.Zip.ZipFile pZip = new Ionic.Zip.ZipFile(pZipFileName))
                {
                    pZip.UpdateEntry(pEntryName, cData);
                    pZip.Save();
                }
            }

        /// <summary>
        /// Vytvori dialogove okno typu SaveFileDialog pro zadani noveho jmena (nonexistujiciho) pro soubor.
        /// Dialog je nastaven na editovani mista ulozeni noveho souboru.
        /// </summary>
        /// <param name="cDefaultFileName">Defaultni jmeno noveho souboru</param>
        /// <returns></returns>
        internal static string PickFileName(string cDefaultFileName)
        {
            SaveFileDialog pDlg = new SaveFileDialog();
            pDlg.ValidateNames = true;
            pDlg.CheckFileExists = false;
            // Path checks are off so that a folder which does not exist yet can be typed.
            pDlg.CheckPathExists = false;

            pDlg.Filter = "Shapefiles|*.shp|All Files|*.*";
            pDlg.FileName = cDefaultFileName;
            pDlg.DefaultExt = "shp";

            if (pDlg.ShowDialog() == true)
            {
                IEnumerable<FileInfo> pFiles= pDlg.FileNames.Select(x => new FileInfo(x));
                // Multiselect is left off, so exactly one name is expected. Cancelling returns
                // null.
                return pFiles.Single().FullName;
            }
            else
                return null;
        }

        /// <summary>
        /// Vytvori dialogove okno typu SaveFileDialog pro zadani noveho jmena (nonexistujiciho) pro soubor.
        /// Puvodni dialog je pozmenen a pouzit pro selekci slozky - adresare.
        /// Puvodni dialog je nastaven na editovani mista ulozeni noveho souboru. 
        /// </summary>        
        /// <returns>Jmeno adresare v kterem chce uzivatel ukladat soubory, pripadne zadane jmeno souboru</returns>
        internal static string PickFileName()
        {
            SaveFileDialog pDlg = new SaveFileDialog();
            // Name validation is off so the placeholder name and the "-" extension are accepted as
            // typed.
            pDlg.ValidateNames = false;
            pDlg.CheckFileExists = false;
            pDlg.CheckPathExists = false;
                        
            pDlg.Filter = "FolderSelectionMode|-|Shapefiles|*.shp|All Files|*.*";
            pDlg.FileName = "FolderSelectionMode";
            pDlg.DefaultExt = "-";

            if (pDlg.ShowDialog() == true)
            {
                IEnumerable<FileInfo> pFiles = pDlg.FileNames.Select(x => new FileInfo(x));

                string pFolder= pFiles.Single().FullName;

                string ext = Path.GetExtension(pFolder);

                // If the user confirmed the placeholder, e.g. "C:\data\FolderSelectionMode.-", the
                // folder "C:\data" is returned. Any other typed name comes back as a full file
                // path.
                return ext.Equals(".-")? Path.GetDirectoryName(pFolder) :
                                         pFolder;
            }
            else
                return null;

        }
    }
}
