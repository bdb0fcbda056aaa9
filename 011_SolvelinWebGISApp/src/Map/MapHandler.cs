/*
 * Opens raster images into the active map for georeferencing; holds the project manager, map
 * manager and shapefile editor the maps are loaded through.
 */
using Solvelin.WebGIS.Kernel.GeoRef;
using Solvelin.WebGIS.Kernel.Interfaces;
using Solvelin.WebGIS.Kernel.MapManagement;

namespace Solvelin.WebGIS.App.Map
{
    public class MapHandler
    {
        public IProjectManager ProjectManager { get; private set; }
        public MapManager MapManager { get; private set; }
        public IShpEditor ShpEditor { get; private set; }
        public GeoRefManager GeoRefManager { get; private set; }

        public MapHandler(IProjectManager cProjectManager, MapManager cMapManager, IShpEditor cShpEditor, GeoRefManager cGeoRefManager)
        {
            ProjectManager = cProjectManager;
            MapManager = cMapManager;
            ShpEditor = cShpEditor;
            GeoRefManager = cGeoRefManager;
        }

        public void LoadImages()
        {
            GeoRefManager.LoadImages();
        }
    }
}
