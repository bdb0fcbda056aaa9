/*
 * The "add map services" panel: the ArcGIS Server catalogue picker of the kernel (servers added
 * by the user or through the kernel's AddGISServer), the ArcIMS service list, and files
 * (shapefiles through the shapefile editor, raster images through the map handler).
 */
using System.Windows.Input;
using Solvelin.WebGIS.App.Map;
using Solvelin.WebGIS.App.ShpEditor;
using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.WebGIS.Kernel.MapResources;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;

namespace Solvelin.WebGIS.App.MapResources
{
    public class MapResourcePicker : ViewModelBase
    {
        public MapResourcePickerAGS MapResourcePickerAGS { get; private set; }
        public MapResourcePickerIMS MapResourcePickerIMS { get; private set; }
        public ShpEditorHandler ShpEditorHandler { get; private set; }
        public MapHandler MapHandler { get; private set; }

        public ICommand DefaultCommand { get; set; }

        private string _NewServerUrl;
        /// <summary>
        /// The address of an ArcGIS Server catalogue the user adds to the picker's list.
        /// </summary>
        public string NewServerUrl
        {
            get { return _NewServerUrl; }
            set
            {
                _NewServerUrl = value;
                NotifyPropertyChanged("NewServerUrl");
            }
        }

        public MapResourcePicker(MapResourceManager cMapResourceManager, MapManager cMapManager, ShpEditorHandler cShpEditorHandler, MapHandler cMapHandler)
        {
            MapResourcePickerAGS = new MapResourcePickerAGS(cMapResourceManager, cMapManager);
            MapResourcePickerIMS = new MapResourcePickerIMS(cMapResourceManager, cMapManager);
            ShpEditorHandler = cShpEditorHandler;
            MapHandler = cMapHandler;
            DefaultCommand = new GeneralCommand(Default, x => true);
        }

        private void Default(object cParam)
        {
            switch (cParam.ToString())
            {
                case "SHP":
                    ShpEditorHandler.ShpEditor.LoadShapeFile();
                    break;
                case "IMG":
                    MapHandler.LoadImages();
                    break;
                case "AddServer":
                    if (!string.IsNullOrWhiteSpace(NewServerUrl))
                        MapResourcePickerAGS.AddServer(NewServerUrl, NewServerUrl, string.Empty);
                    break;
            }
        }
    }
}
