/*
 * Edits a WMS layer resource, including its image format and its sublayers, on top of
 * StructuredMapResourceEdit. Initialize takes the proxy flag and the stored format from an
 * existing resource. A bound command can ask WMSImageFormatManager for the formats the server
 * offers. That request runs asynchronously through OnInit and OnInitFailed and toggles IsBusy.
 * CreateResource builds a new resource in Basic or Full mode. Full mode goes through
 * RefreshResource, which also writes the chosen format, applies the shared settings and checks the
 * sublayer settings.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Solvelin.WebGIS.Kernel.MapResources.MapResource;
using Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor.ResourceSubLayers;
using Solvelin.WPFTools.Commands;
using System.Windows.Input;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor.ResourceEditorViewModel
{
    public class WMSMapServiceLayerResourceEdit : StructuredMapResourceEdit
    {
        /// <summary>
        /// Starts true, so a new WMS editor uses the proxy unless it is switched off or Initialize
        /// copies a false value.
        /// </summary>
        private bool _UseProxyUrl = true;

        public bool UseProxyUrl
        {
            get { return _UseProxyUrl; }
            set
            {
                _UseProxyUrl = value;
                NotifyPropertyChanged("UseProxyUrl");
            }
        }

        private ObservableCollection<WMSImageFormat> _ImageFormats;
        public ObservableCollection<WMSImageFormat> ImageFormats
        {
            get { return _ImageFormats; }
            set
            {
                _ImageFormats = value;
                NotifyPropertyChanged("ImageFormats");
            }
        }

        private WMSImageFormat _ImageFormat;
        public WMSImageFormat ImageFormat
        {
            get { return _ImageFormat; }
            set
            {
                _ImageFormat = value;
                NotifyPropertyChanged("ImageFormat");
            }
        }

        public WMSMapServiceLayerResourceEdit() : base()
        {
            WMSMapServiceLayerResourceEditDefaultCommand = new GeneralCommand(WMSMapServiceLayerResourceEditDefault,
                WMSMapServiceLayerResourceEditDefaultCanExecute);
        }

        internal override void Initialize(MapResource.ResourceViewModel.BasicMapResource cResource)
        {
            var cr = (MapResource.ResourceViewModel.WMSMapServiceLayerResource)cResource;
            this.UseProxyUrl = cResource.UseProxyUrl;
            // A stored format seeds ImageFormats with that one entry and selects it, so the
            // current format shows without querying the server. A blank or null format leaves both
            // properties unchanged.
            if(!string.IsNullOrWhiteSpace(cr.ImageFormat))
            {
                var crFormat = new WMSImageFormat(cr.ImageFormat);
                this.ImageFormats = new ObservableCollection<WMSImageFormat>() { crFormat };
                this.ImageFormat = crFormat;
            }
        }

        internal override MapResourceEditResult CreateResource(ResourceCreationMode cCreationMode)
        {
            var lMapResource = new MapResource.ResourceViewModel.WMSMapServiceLayerResource();
            switch(cCreationMode)
            {
                case ResourceCreationMode.Basic:
                    lMapResource.Url = this.BasicSettings.Url;
                    lMapResource.UseProxyUrl = this.UseProxyUrl;
                    return new MapResourceEditResult() { MapResource = lMapResource };
                case ResourceCreationMode.Full:
                    return RefreshResource(lMapResource);
                default:
                    return new MapResourceEditResult() { ErrMessage = "WMS zdroj se nepodařilo vytvořit." };
            }
        }

        protected override MapResourceEditResult RefreshResource(MapResource.ResourceViewModel.BasicMapResource cResource)
        {
            var lResult = new MapResourceEditResult() { MapResource = cResource };

            cResource.Url = BasicSettings.Url;
            cResource.UseProxyUrl = this.UseProxyUrl;
            var cr = (MapResource.ResourceViewModel.WMSMapServiceLayerResource)cResource;

            // A missing format only records an error message. The method still applies the
            // remaining settings and returns the resource together with that message.
            if (this.ImageFormat == null)
            {
                lResult.ErrMessage = "Není nastaven formát obrázku.";
            }
            else
            {
                cr.ImageFormat = this.ImageFormat.Value;
            }
            
            SetResourceProperties(cResource);
            // Runs last, after the URL, the format and the shared properties are set on the same
            // resource instance.
            CheckSubLayerSettings(cr);
            return lResult;
        }

        private void LoadImageFormats()
        {
            // Both handlers are attached before LoadImageFormats is called, so neither the
            // completion event nor the failure event can be missed. Each handler clears IsBusy.
            var lMgr = new WMSImageFormatManager();
            lMgr.OnInit += new EventHandler(ImageFormatManager_OnInit);
            lMgr.OnInitFailed += new EventHandler(ImageFormatManager_OnInitFailed);
            lMgr.LoadImageFormats(this.BasicSettings.Url, this.UseProxyUrl);
            IsBusy = true;
        }

        private void ImageFormatManager_OnInit(object sender, EventArgs e)
        {
            IsBusy = false;
            var lMgr = sender as WMSImageFormatManager;
            // The previous selection is captured before ImageFormats is replaced. With no
            // selection it is String.Empty.
            var pImageFormat = this.ImageFormat == null ? String.Empty : this.ImageFormat.Value;
            this.ImageFormats = new ObservableCollection<WMSImageFormat>(lMgr.ImageFormats);
            // Reselection ignores case. For example, a previous value of IMAGE/PNG matches a
            // server entry of image/png.
            this.ImageFormat = this.ImageFormats.FirstOrDefault(x => x.Value.ToLower() == pImageFormat.ToLower());
            if (this.ImageFormat == null)
            {
                // Fallback order is image/png, then image/jpeg. If neither is offered, ImageFormat
                // stays null and RefreshResource later reports the missing format.
                this.ImageFormat = this.ImageFormats.FirstOrDefault(x => x.Value.ToLower() == "image/png");
            }
            if (this.ImageFormat == null)
            {
                this.ImageFormat = this.ImageFormats.FirstOrDefault(x => x.Value.ToLower() == "image/jpeg");
            }
        }

        void ImageFormatManager_OnInitFailed(object sender, EventArgs e)
        {
            IsBusy = false;
        }

        protected override SubLayerManagerBase InitializeSubLayerManager()
        {
            // Supplies the WMS-specific sublayer manager to the structured base editor.
            return new SubLayerManagerWMS();
        }

        #region Commands
        public ICommand WMSMapServiceLayerResourceEditDefaultCommand { get; set; }

        private void WMSMapServiceLayerResourceEditDefault(object Param)
        {
            // The command parameter is matched as a string. Only LoadImageFormats triggers any
            // work, and any other value does nothing.
            switch (Param.ToString())
            {
                case "LoadImageFormats":
                    LoadImageFormats();
                    break;
            }
        }

        private bool WMSMapServiceLayerResourceEditDefaultCanExecute(object Param)
        {
            // Always true, so the command is never disabled.
            return true;
        }
        #endregion
    }
}
