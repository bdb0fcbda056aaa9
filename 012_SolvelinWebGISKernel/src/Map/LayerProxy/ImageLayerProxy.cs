/*
 * Extends the element-layer proxy for an image layer and exposes its file name. A command given
 * "GeoRef" raises the Georeference event so listeners can start georeferencing, and disposal also
 * releases the image sources.
 */
using Solvelin.WPFTools.Commands;
using ESRI.ArcGIS.Client;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
    public class ImageLayerProxy : ElementLayerProxy
    {
        /// <summary>
        /// Starts with an empty handler, so raising the event needs no null check.
        /// </summary>
        public event EventHandler Georeference = delegate { };
        public string FullFileName
        {
            get { return ((SolvelinImageLayer)Layer).FullFileName; }
        }

        public ImageLayerProjectSettings ProjectDefinedValues { get; set; }
        public ICommand ImageLayerProxyDefaultCommand { get; set; }

        private void ImageLayerProxyDefault(object Param)
        {
            switch (Param.ToString())
            {
                case "GeoRef":
                    StartGeoRef();
                    break;
                default:
                    break;
            }
        }

        private bool ImageLayerProxyDefaultCanExecute(object Param)
        {
            return true;
        }

        internal ImageLayerProxy(SolvelinImageLayer Layer)
            : base(Layer)
        {
            ImageLayerProxyDefaultCommand = new GeneralCommand(ImageLayerProxyDefault, ImageLayerProxyDefaultCanExecute);
        }
        internal override void InitializeTocProperties() { }

        private void StartGeoRef()
        {
            Georeference(this, new EventArgs());
        }

        /// <summary>
        /// After base disposal, clears the Source of every Image child so the images can be
        /// released, then forces a garbage collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            var xIlayer = (SolvelinImageLayer)Layer;
            if (xIlayer != null && xIlayer.Children != null)
            {
                foreach (var vItem in xIlayer.Children)
                {
                    if (vItem is Image)
                    {
                        ((Image)vItem).Source = null;
                    }
                }
            }

            GC.Collect();
        }
    }
}
