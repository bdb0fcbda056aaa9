/*
 * Declares a graphics layer type that wraps parsed shapefile content and rebuilds the file's full
 * path from the content's folder and name.
 */
using System.IO;

using ESRI.ArcGIS.Client;

using Solvelin.WebGIS.Kernel.ShpEditor.Export.Data;

namespace Solvelin.WebGIS.Kernel.Map
{
    public class SolvelinShapefileLayer : GraphicsLayer
    {
        internal XShapeFile ShpContent { get; private set; }

        public string FullFileName
        {
            // A null or whitespace folder becomes an empty string, so Path.Combine returns the
            // bare name; folder "maps" and name "roads.shp" give "maps\roads.shp".
            get { return Path.Combine(string.IsNullOrWhiteSpace(ShpContent.Folder) ? string.Empty : ShpContent.Folder, ShpContent.FileName); }
        }

        public SolvelinShapefileLayer(XShapeFile cShpContent)
        {
            ShpContent = cShpContent;
        }
    }
}
