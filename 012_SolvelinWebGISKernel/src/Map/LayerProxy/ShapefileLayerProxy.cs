/*
 * Represents a local shapefile layer in the table of contents, exposing its file name, an edit
 * flag and project-saved settings. The default command sends the actions "ChangeRendering" and
 * "Zoom" to callbacks the host assigns, and hands any other action name to the custom layer
 * handler. Only spatial queries are passed on to query execution.
 */
using System;
using Solvelin.WebGIS.ServiceLayer;
using System.IO;
using System.Collections.ObjectModel;
using Solvelin.WPFTools;
using Solvelin.WebGIS.Kernel.Map.Query;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WPFTools.Commands;
using System.Windows.Input;
using Solvelin.WebGIS.Kernel.Interfaces;
using System.Windows;

namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
    public class ShapefileLayerProxy : MapLayerProxy, IQueryableLayerProxy
    {
        #region Fields        

        /// <summary>
        /// Optional callbacks set by the host; when one is null, its command does nothing.
        /// </summary>
        public Action<ShapefileLayerProxy> ChangeRenderingCallback;
        public Action<ShapefileLayerProxy> ZoomCallback;

        private Boolean _HasEdits;

        #endregion Fields

        #region Properties

        public String FullFileName { get { return ((SolvelinShapefileLayer)this.Layer).FullFileName; } }

        public Boolean HasEdits
        {
            get
            {
                return _HasEdits;
            }
            set
            {
                // A change notification is raised only when the value actually changes.
                if (!Equals(value, _HasEdits))
                {
                    _HasEdits = value;
                    this.NotifyPropertyChanged(() => this.HasEdits);
                }
            }
        }

        public ShapeFileLayerProjectSettings ProjectDefinedValues { get; set; }

        /// <summary>
        /// Returns wether the layer has filter a apllied
        /// </summary>
        public Boolean FilterApplied { get; private set; }

        public ObservableCollection<SubLayer> SubLayers { get; private set; }
        public ObservableCollection<SubLayer> SelectedSubLayers { get; private set; }

        #endregion Properties

        #region Commands

        public ICommand ShapefileLayerProxyDefaultCommand { get; set; }
        private void ShapefileLayerProxyDefault(object Param)
        {
            // The command parameter is compared as text, so any object whose ToString gives an
            // action name works.
            switch (Param.ToString())
            {
                case "ChangeRendering":
                    this.NotifyChangeRendering();
                    break;
                case "Zoom":
                    this.NotifyZoom();
                    break;
                default:
                    // Any other action name goes to the custom handler together with this proxy.
                    MapLayerHandlerDef.CustomHandler.Execute(this, Param.ToString());
                    break;
            }
        }
        private Boolean ShapefileLayerProxyDefaultCanExecute(object Param)
        {
            return true;
        }

        #endregion Commands

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ShapefileLayerProxy class.
        /// </summary>
        public ShapefileLayerProxy(SolvelinShapefileLayer Layer)
            : base(Layer)
        {
            ShapefileLayerProxyDefaultCommand = new GeneralCommand(ShapefileLayerProxyDefault, ShapefileLayerProxyDefaultCanExecute);

        }

        #endregion Constructors

        internal override void InitializeTocProperties()
        {
        }

        public void Query(QueryParams Params)
        {
            // Other kinds of query parameters are silently ignored.
            if (Params is SpatialQueryParams) this.ExecuteQuery(Params);
        }

        private void NotifyChangeRendering()
        {
            if (ChangeRenderingCallback != null)
            {
                ChangeRenderingCallback(this);
            }
        }

        private void NotifyZoom()
        {
            if (ZoomCallback != null)
            {
                ZoomCallback(this);
            }
        }

        internal void NotifyNamesChange()
        {
            // A name still ending in .shp, in any case, is reset to the current file's name; for
            // example, a FullFileName ending in parcels.shp gives parcels.shp. A custom name is
            // kept, and FullFileName is notified either way.
            if (this.LayerName.EndsWith(".shp", StringComparison.InvariantCultureIgnoreCase)) this.LayerName = Path.GetFileName(this.FullFileName);
            this.NotifyPropertyChanged(() => FullFileName);
        }
    }
}
