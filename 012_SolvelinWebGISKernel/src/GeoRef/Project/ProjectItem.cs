using System;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;

namespace Solvelin.WebGIS.Kernel.GeoRef.Project
{
    /// <summary>
    /// One georeferenced image of a project: Execute loads the image (and its world file) named
    /// by the project's layer and reports through the callback; Initialized tells whether it loaded.
    /// </summary>
    internal class ProjectItem
    {
        private readonly Action<ProjectItem> _Callback;
        private readonly ImageLayerProxy _ProjectLayer;

        public ProjectItem(int cId, ImageLayerProxy cLayerProxy, Action<ProjectItem> cCallback)
        {
            Id = cId;
            _ProjectLayer = cLayerProxy;
            LayerProxy = cLayerProxy;
            _Callback = cCallback;
        }

        /// <summary>
        /// The index of the layer in the map's initial layer list.
        /// </summary>
        public int Id { get; private set; }

        public bool Initialized { get; private set; }

        public ImageLayerProxy LayerProxy { get; private set; }

        public void Execute()
        {
            var settings = _ProjectLayer.ProjectDefinedValues;
            if (settings == null || string.IsNullOrWhiteSpace(settings.FileName))
            {
                Complete(null);
                return;
            }
            try
            {
                GeoRefFileLoader.Load(settings.FileName, Complete);
            }
            catch (Exception)
            {
                Complete(null);
            }
        }

        private void Complete(ImageLayerProxy cLoaded)
        {
            if (cLoaded != null)
            {
                var settings = _ProjectLayer.ProjectDefinedValues;
                if (!string.IsNullOrWhiteSpace(settings.LayerName))
                    cLoaded.LayerName = settings.LayerName;
                cLoaded.ProjectDefinedValues = settings;
                LayerProxy = cLoaded;
                Initialized = true;
            }
            if (_Callback != null)
                _Callback(this);
        }
    }
}
