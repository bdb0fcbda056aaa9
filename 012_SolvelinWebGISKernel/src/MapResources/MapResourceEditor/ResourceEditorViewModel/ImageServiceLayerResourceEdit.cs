/*
 * Edits an image service layer resource, with the same flow as the other simple editors. The proxy
 * flag is read from an existing resource in Initialize and written back when a resource is built.
 * In Basic mode only the URL and the flag are set. Full mode goes through RefreshResource and
 * SetResourceProperties.
 */
namespace Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor.ResourceEditorViewModel
{
    public class ImageServiceLayerResourceEdit : BasicMapResourceEdit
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

        public ImageServiceLayerResourceEdit() : base()
        {
        }

        internal override void Initialize(MapResource.ResourceViewModel.BasicMapResource cResource)
        {
            // The cast is a precondition: passing any resource that is not an image service
            // resource throws InvalidCastException.
            var cr = (MapResource.ResourceViewModel.ImageServiceLayerResource)cResource;
            UseProxyUrl = cResource.UseProxyUrl;
        }

        internal override MapResourceEditResult CreateResource(ResourceCreationMode cCreationMode)
        {
            var lMapResource = new MapResource.ResourceViewModel.ImageServiceLayerResource();
            switch (cCreationMode)
            {
                case ResourceCreationMode.Basic:
                    lMapResource.Url = this.BasicSettings.Url;
                    lMapResource.UseProxyUrl = this.UseProxyUrl;
                    return new MapResourceEditResult() { MapResource = lMapResource };
                case ResourceCreationMode.Full:
                    return RefreshResource(lMapResource);
                // An unexpected creation mode returns a result with only an error message and a
                // null MapResource.
                default:
                    return new MapResourceEditResult() { ErrMessage = "AGSi zdroj se nepodařilo vytvořit." };
            }
        }

        protected override MapResourceEditResult RefreshResource(MapResource.ResourceViewModel.BasicMapResource cResource)
        {
            // The result wraps the resource passed in, so every later change to cResource shows in
            // the returned result.
            var lResult = new MapResourceEditResult() { MapResource = cResource };

            cResource.Url = BasicSettings.Url;
            cResource.UseProxyUrl = this.UseProxyUrl;

            SetResourceProperties(cResource);
            return lResult;
        }
    }
}
