/*
 * Saves an editor shapefile: it converts it to a WebShapeFile, writes its file data, and saves
 * that into the shapefile's own folder, asking for one when none is set.
 */
using System.Collections.Generic;
using Solvelin.WebGIS.Kernel.ShpEditor.Export.Data;

namespace Solvelin.WebGIS.Kernel.ShpEditor.Export
{
    /// <summary>
    /// Uloží shapefile editoru: převod na WebShapeFile, zápis shp/shx/dbf/prj a jejich uložení do
    /// složky (nebo zip archivu), odkud byl načten; nový shapefile se ptá na složku.
    /// </summary>
    internal class ShpSaveManager
    {
        internal ShpSaveOutput SaveSHPSingle(XShapeFile cXF)
        {
            var output = new ShpSaveOutput() { Files = new List<string>(), ErrMessage = string.Empty };
            string folder = string.IsNullOrWhiteSpace(cXF.Folder) ? ShapeFileManager.PickFileName() : cXF.Folder;
            // No folder chosen means the save was cancelled: Succes stays false and ErrMessage
            // stays empty.
            if (string.IsNullOrWhiteSpace(folder))
            {
                return output;
            }

            WebShapeFile webShp = new WebShapefileFactory().CreateWebSHP(cXF);
            ShapeFileData data = new ShapeFileData();
            string err;
            new WebShpManager().WriteSHP(webShp, data, out err);
            // A write error or empty data ends the save before anything is stored.
            if (!string.IsNullOrWhiteSpace(err) || data.Count == 0)
            {
                output.ErrMessage = err;
                return output;
            }

            output.Files = ShapeFileManager.SaveData(folder, data, out err);
            output.ErrMessage = err;
            output.Succes = string.IsNullOrWhiteSpace(err) && output.Files.Count > 0;
            if (output.Succes)
            {
                // Remembering the folder makes the next save go there without asking.
                cXF.Folder = folder;
            }
            return output;
        }
    }
}
