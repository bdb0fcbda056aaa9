/*
 * Connects image loading, georeferencing and layer cleanup to one MapManager. Images come either
 * from a given file list or from a multi-select dialog. Each loaded ImageLayerProxy gets a
 * temporary extent if it has none, is subscribed to its Georeference event and is added to the
 * active map. Raising that event points the shared GeoRefEditor at the layer and activates it.
 * When an image layer is removed, its subscription, any editor session on it and its elements are
 * cleared. When a map becomes active for the first time, its project image layers are restored
 * through ProjectHandler and get the same post-load handling.
 */
using System;
using System.IO;
using System.Windows;
using System.Linq;
using System.Collections.Generic;
using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using ESRI.ArcGIS.Client;
using Solvelin.WebGIS.Kernel.GeoRef.Project;
using Solvelin.WPFTools.FileDialogs;

namespace Solvelin.WebGIS.Kernel.GeoRef
{
    /// <summary>
    /// GeoRef service
    /// </summary>
    public class GeoRefManager : Solvelin.WPFTools.ViewModelBase
    {
        private MapManager _MapManager;
        /// <summary>
        /// True only while the MapManager has an active map; loading depends on this because the
        /// load callback adds layers to that map.
        /// </summary>
        public bool CurrentMapStatus
        {
            get
            {
                if (_MapManager.ActiveMap != null) { return true; }
                else { return false; }
            }
        }

        private GeoRefEditor _GeoRefEditor;
        public GeoRefEditor GeoRefEditor { get { return _GeoRefEditor; } set { _GeoRefEditor = value; NotifyPropertyChanged("GeoRefEditor"); } }

        public GeoRefManager(MapManager cMapManager)
        {
            _MapManager = cMapManager;
            _MapManager.OnLayerRemoved += MapManager_OnLayerRemoved;
            _MapManager.OnActiveMapChanged += MapManager_OnActiveMapChanged;
            // One editor is shared by all image layers; Layer_Georeference retargets it instead of
            // creating a new one.
            this.GeoRefEditor = new GeoRefEditor(cMapManager);
        }

        public void LoadImages(IEnumerable<FileInfo> cFileInfos)
        {
            // Without an active map the user is warned and nothing is loaded.
            if (!CurrentMapStatus)
            {
                MessageBox.Show("Nejprve klikněte do mapy, do které chcete přidat vrstvu.");
                return;
            }

            GeoRefFileLoader.Load(cFileInfos, ImageLoadCallback);
        }

        public void LoadImages()
        {
            FileDialogConfig tConfig = new FileDialogConfig();
            tConfig.MultiSelect = true;
            tConfig.AddExtensions("Rastr", WorldFile.SupportedFormats);
            // The second filter lists the world-file extension derived from each supported raster
            // format, so rasters and their world files can be picked together.
            tConfig.AddExtensions("WorldFile", WorldFile.SupportedFormats.Select(x => WorldFile.GetExtension(x)));
            FileDialogHandler tFileBrowser = new FileDialogHandler();
            IEnumerable<FileInfo> tFileInfos = tFileBrowser.OpenFiles(tConfig);
            if (tFileInfos != null) { this.LoadImages(tFileInfos); }
        }

        private void ImageLoadCallback(ImageLayerProxy cLayer)
        {
            // Post-load runs before the layer is added, so any temporary extent and the
            // Georeference subscription are in place before the map receives the layer.
            this.ImagePostLoad(cLayer);
            _MapManager.ActiveMap.AddLayers(new List<MapLayerProxy>() { cLayer });
        }

        private void ImagePostLoad(ImageLayerProxy cLayer)
        {
            //If the layer hasn't got valid extent, we need to set the extent to the map in resolution 1:1
            if (cLayer.Layer.FullExtent == null) { GeoRefSupport.SetTmpExtent((ElementLayer)cLayer.Layer, _MapManager.ActiveMap); }
            cLayer.Georeference += Layer_Georeference;
        }

        private void Layer_Georeference(object sender, EventArgs e)
        {
            this.GeoRefEditor.SetTargetLayer((ImageLayerProxy)sender);
            //Start a transformation tool
            this.GeoRefEditor.Activate();
        }

        #region Manage layer removal
        private void MapManager_OnLayerRemoved(object sender, MapManagerMapLayerEventArgs e)
        {
            if (e.TargetMapLayerProxy is ImageLayerProxy)
            {
                //Clear georeferencing elements. This hasn't been executed in LayerProxy.Dispose because transformation
                //tool is also executed for non-MapManager layers (and these aren't dispose at all)
                ImageLayerProxy tImageLayerProxy = (ImageLayerProxy)e.TargetMapLayerProxy;
                tImageLayerProxy.Georeference -= Layer_Georeference;
                // The editor is reset only when it is working on this very layer, so a session on
                // another image keeps going.
                if (this.GeoRefEditor.TargetLayerProxy == e.TargetMapLayerProxy)
                {
                    this.GeoRefEditor.Reset();
                }
                tImageLayerProxy.ClearElements();
            }
        }
        #endregion

        #region Init map layers from project file
        private void MapManager_OnActiveMapChanged(object sender, MapManagerMapChangedEventArgs e)
        {
            //If the new active map was added and wasn't initialized from project file
            if ((e.ActiveMap != null) && (!e.ActiveMap.InitImageFilesInitializationStarted))
            {
                // Runs once ProjectHandler has finished, when its MapInitLayers holds only the
                // layers that were restored; after post-loading the image layers, the map is told
                // to complete its own initialization.
                Action<ProjectHandler> tFinishInitFilesCallback = y =>
                {
                    foreach (MapLayerProxy item in y.MapInitLayers)
                    {
                        if (item is ImageLayerProxy) { this.ImagePostLoad((ImageLayerProxy)item); }
                    }
                    e.ActiveMap.InitImageFilesInitializationCallback();
                };
                ProjectHandler tImageFileInitiator = new ProjectHandler(e.ActiveMap.InitialMapLayers, tFinishInitFilesCallback);
                // The flag is set before Execute, so activating the same map again never restarts
                // the restore, even while it is still running.
                e.ActiveMap.InitImageFilesInitializationStarted = true;
                tImageFileInitiator.Execute();
            }
        }
        #endregion

    }
}
