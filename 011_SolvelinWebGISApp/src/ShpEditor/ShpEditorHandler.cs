/*
 * Owns the kernel's shapefile editor, joined to the map manager and the draw manager; the
 * editor's toolbar view (ShpEditorUC) binds to it.
 */
using Solvelin.WebGIS.Kernel.MapDrawManagement;
using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.WebGIS.Kernel.ShpEditor;
using Solvelin.WPFTools;

namespace Solvelin.WebGIS.App.ShpEditor
{
    public class ShpEditorHandler : ViewModelBase
    {
        public ShpEditorM ShpEditor { get; private set; }

        public ShpEditorHandler(MapManager cMapManager, MapDrawManager cMapDrawManager)
        {
            ShpEditor = new ShpEditorM();
            ShpEditor.SetMapManager(cMapManager);
            ShpEditor.SetMapDrawManager(cMapDrawManager);
        }
    }
}
