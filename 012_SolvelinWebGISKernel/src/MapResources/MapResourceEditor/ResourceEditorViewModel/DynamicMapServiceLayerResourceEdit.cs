/*
 * Edit view model for a dynamic map service layer resource. It adds a proxy flag and an image
 * format choice to the base settings and supplies the sublayer manager used by
 * StructuredMapResourceEdit. Initialize reads these values from an existing resource.
 * CreateResource builds a new one either minimally (URL and proxy only) or fully through
 * RefreshResource, which writes its own fields, then the basic settings, then the sublayer
 * settings onto the resource.
 */
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;
using Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor.ResourceSubLayers;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Enums;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using Newtonsoft.Json.Linq;
using System;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor.ResourceEditorViewModel
{
    public class DynamicMapServiceLayerResourceEdit: StructuredMapResourceEdit
    {
        private Boolean _UseProxyUrl = false;
        /// <summary>
        /// Descriptor listing the selectable image formats; ImageFormat holds the unit chosen from
        /// it, or null.
        /// </summary>
        private EnumDescriptor<ArcGISDynamicMapServiceLayer.RestImageFormat> _ImageFormats = new EnumDescriptor<ArcGISDynamicMapServiceLayer.RestImageFormat>();
        private EnumDescriptorUnit<ArcGISDynamicMapServiceLayer.RestImageFormat> _ImageFormat = null;

        #region Properties
        
        public Boolean UseProxyUrl
        {
            get { return _UseProxyUrl; }
            set { _UseProxyUrl = value; NotifyPropertyChanged("UseProxyUrl"); }
        }
        public EnumDescriptor<ArcGISDynamicMapServiceLayer.RestImageFormat> ImageFormats
        {
            get { return _ImageFormats;  }
            set { _ImageFormats = value;  NotifyPropertyChanged("ImageFormats"); }
        }
        public EnumDescriptorUnit<ArcGISDynamicMapServiceLayer.RestImageFormat> ImageFormat
        {
            get { return _ImageFormat; }
            set { _ImageFormat = value; NotifyPropertyChanged("ImageFormat"); }
        }

        #endregion

        #region Constructor

        public DynamicMapServiceLayerResourceEdit()
        {
            // The selection defaults to PNG when the descriptor lists it. Otherwise ImageFormat
            // stays null and RefreshResource leaves the resource's format as it is.
            EnumDescriptorUnit<ArcGISDynamicMapServiceLayer.RestImageFormat> df = this.ImageFormats.FindUnit(ArcGISDynamicMapServiceLayer.RestImageFormat.PNG);
            if (df != null) { this.ImageFormat = df; }
        }

        #endregion

        #region DynamicMapServiceLayerResourceEdit specified methods

        internal override void Initialize(BasicMapResource cResource)
        {
            // cResource must be a DynamicMapServiceLayerResource; the cast throws otherwise. The
            // proxy flag is read through the base type.
            DynamicMapServiceLayerResource cdResource = (DynamicMapServiceLayerResource)cResource;
            this.UseProxyUrl = cResource.UseProxyUrl;
            this.ImageFormat = this.ImageFormats.FindUnit(cdResource.ImageFormat);
        }
        
        internal override MapResourceEditResult CreateResource(ResourceCreationMode cCreationMode)
        {
            DynamicMapServiceLayerResource o = new DynamicMapServiceLayerResource();
            switch (cCreationMode)
            {
                // Basic mode fills only the URL and proxy flag; LoadSubLayers uses this mode when
                // no resource exists yet.
                case ResourceCreationMode.Basic:
                    o.Url = this.BasicSettings.Url;
                    o.UseProxyUrl = this.UseProxyUrl;
                    return new MapResourceEditResult() { MapResource = o };
                case ResourceCreationMode.Full:
                    return RefreshResource(o);
                // Any other mode yields an error result instead of an exception.
                default:
                    return new MapResourceEditResult { ErrMessage = "AGS zdroj se nepodařilo vytvořit." };
            }
        }

        protected override MapResourceEditResult RefreshResource(BasicMapResource cResource)
        {
            MapResourceEditResult rRes = new MapResourceEditResult() { MapResource = cResource };

            cResource.Url = this.BasicSettings.Url;
            cResource.UseProxyUrl = this.UseProxyUrl;
            if (this.ImageFormat != null) { ((DynamicMapServiceLayerResource)cResource).ImageFormat = this.ImageFormat.EnumMember; }
            // Base properties and sublayer settings are applied after the layer-specific fields.
            // The returned result never carries an error.
            this.SetResourceProperties(cResource); // set base properties to resource
            this.CheckSubLayerSettings((IStructuredMapResource)cResource);      // check sublayers settings

            return rRes;
        }
        #endregion

        /// <summary>
        /// Called lazily by LoadSubLayers the first time sublayers are requested.
        /// </summary>
        protected override SubLayerManagerBase InitializeSubLayerManager()
        {
            return new SubLayerManagerAGSd();
        }
    }
}
