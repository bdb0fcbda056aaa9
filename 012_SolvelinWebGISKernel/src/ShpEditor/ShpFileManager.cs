using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Solvelin.WPFTools.Files;

namespace Solvelin.WebGIS.Kernel.ShpEditor
{
    /// <summary>
    /// Výběr shapefilů k načtení a uložení zip archivu, přes dialogy FileManageru z WPFTools.
    /// </summary>
    internal class ShpFileManager
    {
        private static readonly FileFilterItem[] ShpPatterns =
        {
            new FileFilterItem("Shapefile", "shp"),
            new FileFilterItem("Zip archiv", "zip")
        };

        /// <summary>
        /// Vybrané soubory shp nebo zip; false, když uživatel nic nevybral nebo čtení selhalo.
        /// </summary>
        public bool LoadShp(out IEnumerable<FileInfo> cFileInfos, out string cErrMessage)
        {
            cErrMessage = string.Empty;
            cFileInfos = new FileInfo[0];
            try
            {
                cFileInfos = FileManager.LoadFiles(ShpPatterns).Select(x => new FileInfo(x.FileName)).ToList();
            }
            catch (Exception ex)
            {
                cErrMessage = ex.Message;
                return false;
            }
            return cFileInfos.Any();
        }

        /// <summary>
        /// Uloží obsah zip archivu tam, kam uživatel zvolí; false, když zrušil nebo zápis selhal.
        /// </summary>
        public bool SaveZip(byte[] cContent, out string cErrMessage)
        {
            cErrMessage = string.Empty;
            try
            {
                return FileManager.SaveFile(cContent, new FileFilterItem("Zip archiv", "zip"), "zip") == true;
            }
            catch (Exception ex)
            {
                cErrMessage = ex.Message;
                return false;
            }
        }
    }
}
