/*
 * Edits a tiled map service layer resource. Initialize takes the proxy flag from an existing
 * resource, and CreateResource builds a new resource. In Basic mode that resource holds only the
 * URL and the proxy flag. In Full mode it goes through RefreshResource, which also calls
 * SetResourceProperties. The editor also offers an image format list and a selected format as
 * bindable properties, both typed by ArcGISDynamicMapServiceLayer.RestImageFormat.
 */
using Solvelin.WPFTools.Enums;
using ESRI.ArcGIS.Client;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor.ResourceEditorViewModel
{
    public class TiledMapServiceLayerResourceEdit : BasicMapResourceEdit
    {
        private bool _UseProxyUrl;
        public bool UseProxyUrl
        {
            get { return _UseProxyUrl; }
            set
            {
                _UseProxyUrl = value;
                NotifyPropertyChanged("UseProxyUrl");
            }
        }

        /// <summary>
        /// Created with the editor, so a binding reading ImageFormats finds a list of choices
        /// without any call. It wraps the RestImageFormat enumeration through EnumDescriptor.
        /// </summary>
        private EnumDescriptor<ArcGISDynamicMapServiceLayer.RestImageFormat> _ImageFormats = new EnumDescriptor<ArcGISDynamicMapServiceLayer.RestImageFormat>();
        public EnumDescriptor<ArcGISDynamicMapServiceLayer.RestImageFormat> ImageFormats
        {
            get { return _ImageFormats; }
            set
            {
                _ImageFormats = value;
                NotifyPropertyChanged("ImageFormats");
            }
        }

        /// <summary>
        /// The selected entry from ImageFormats. It starts null until set through the property.
        /// </summary>
        private EnumDescriptorUnit<ArcGISDynamicMapServiceLayer.RestImageFormat> _ImageFormat;
        public EnumDescriptorUnit<ArcGISDynamicMapServiceLayer.RestImageFormat> ImageFormat
        {
            get { return _ImageFormat; }
            set
            {
                _ImageFormat = value;
                NotifyPropertyChanged("ImageFormat");
            }
        }

        public TiledMapServiceLayerResourceEdit() : base()
        {
        }

        internal override void Initialize(MapResource.ResourceViewModel.BasicMapResource cResource)
        {
            // Casting first means a resource of another type throws InvalidCastException and
            // leaves UseProxyUrl unchanged.
            var cr = (MapResource.ResourceViewModel.TiledMapServiceLayerResource)cResource;
            UseProxyUrl = cResource.UseProxyUrl;
        }

        internal override MapResourceEditResult CreateResource(ResourceCreationMode cCreationMode)
        {
            var lMapResource = new MapResource.ResourceViewModel.TiledMapServiceLayerResource();
            switch (cCreationMode)
            {
                case ResourceCreationMode.Basic:
                    // Basic mode copies just the URL and proxy flag and skips
                    // SetResourceProperties.
                    lMapResource.Url = this.BasicSettings.Url;
                    lMapResource.UseProxyUrl = this.UseProxyUrl;
                    return new MapResourceEditResult() { MapResource = lMapResource };
                case ResourceCreationMode.Full:
                    return RefreshResource(lMapResource);
                // For any other mode the result has an error message and no resource.
                default:
                    return new MapResourceEditResult() { ErrMessage = "AGSt zdroj se nepodařilo vytvořit." };
            }
        }

        protected override MapResourceEditResult RefreshResource(MapResource.ResourceViewModel.BasicMapResource cResource)
        {
            var lResult = new MapResourceEditResult() { MapResource = cResource };

            // The URL and proxy flag are written before SetResourceProperties, and the same order
            // holds in Full mode.
            cResource.Url = BasicSettings.Url;
            cResource.UseProxyUrl = this.UseProxyUrl;

            SetResourceProperties(cResource);
            return lResult;
        }
    }
}
