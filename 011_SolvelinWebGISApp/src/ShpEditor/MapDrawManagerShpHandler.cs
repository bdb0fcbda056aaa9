/*
 * Keeps the draw manager whose drawings the shapefile tools work on (the editor turns them into
 * shapefile features through its own commands).
 */
using Solvelin.WebGIS.Kernel.MapDrawManagement;

namespace Solvelin.WebGIS.App.ShpEditor
{
    public class MapDrawManagerShpHandler
    {
        public MapDrawManager MapDrawManager { get; private set; }

        public MapDrawManagerShpHandler(MapDrawManager cMapDrawManager)
        {
            MapDrawManager = cMapDrawManager;
        }
    }
}
