/*
 * Edit view model for an IMS map service resource, adding a proxy flag, a service name and a
 * client version to the base settings. Initialize copies these three values from an existing
 * resource, and CreateResource builds a new one in Basic or Full mode. RefreshResource writes the
 * fields onto a resource before the base properties and sublayer settings. It follows the dynamic
 * layer editor, except that the proxy is enabled by default.
 */
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;
using Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor.ResourceSubLayers;
using System;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor.ResourceEditorViewModel
{
    /// <summary>
    /// Edit a konstrukce IMS zdroje
    /// </summary>
    public class IMSMapServiceLayerResourceEdit: StructuredMapResourceEdit
    {
        
        private Boolean _UseProxyUrl = true;
        private String _ServiceName = null;
        /// <summary>
        /// Used as is until Initialize replaces it with the resource's own value.
        /// </summary>
        private String _ClientVersion = "9.3";

        #region Properties
        
        public Boolean UseProxyUrl 
        {
            get { return _UseProxyUrl; }
            set { _UseProxyUrl = value; NotifyPropertyChanged("UseProxyUrl"); }
        }
        public String ServiceName
        {
            get { return _ServiceName; }
            set { _ServiceName = value; NotifyPropertyChanged("ServiceName"); }
        }
        public String ClientVersion
        {
             get { return _ClientVersion; }
            set { _ClientVersion = value; NotifyPropertyChanged("ClientVersion"); }
        }
        #endregion

        #region IMSMapServiceLayerResourceEdit specified methods
        /// <summary>
        /// Aktualizuje vlastnosti aktuálního (resp. masterského) zdroje dle zadaných hodnot.
        /// </summary>
        /// <param name="cResource"></param>
        internal override void Initialize(BasicMapResource cResource)
        {
            // cResource must be an IMSMapServiceLayerResource; the cast throws otherwise. The
            // proxy flag is read through the base type.
            IMSMapServiceLayerResource cims = (IMSMapServiceLayerResource)cResource;
            this.UseProxyUrl = cResource.UseProxyUrl;
            this.ServiceName = cims.ServiceName;
            this.ClientVersion = cims.ClientVersion;
        }
        
        /// <summary>
        /// Vytvoří zdroj
        /// </summary>
        /// <param name="cCreationMode"></param>
        internal override MapResourceEditResult CreateResource(ResourceCreationMode cCreationMode)
        {
            IMSMapServiceLayerResource o = new IMSMapServiceLayerResource();
            switch (cCreationMode)
            {
                // Basic mode carries the URL, proxy flag and service name but not the client
                // version. This is the resource LoadSubLayers hands to the sublayer manager when
                // nothing is being edited yet.
                case ResourceCreationMode.Basic:
                    o.Url = this.BasicSettings.Url;
                    o.UseProxyUrl = this.UseProxyUrl;
                    o.ServiceName = this.ServiceName;
                    return new MapResourceEditResult() { MapResource = o };
                case ResourceCreationMode.Full:
                    return RefreshResource(o);
                // Unknown modes give an error result, not an exception.
                default:
                    return new MapResourceEditResult { ErrMessage = "IMS zdroj se nepodařilo vytvořit." };
            }
        }

        /// <summary>
        /// Aktualizuje objekt zdroje.
        /// </summary>
         /// <param name="cResource"></param>
        protected override MapResourceEditResult RefreshResource(BasicMapResource cResource)
        {
            MapResourceEditResult rRes = new MapResourceEditResult() { MapResource = cResource };

            cResource.Url = this.BasicSettings.Url;
            cResource.UseProxyUrl = this.UseProxyUrl;
            IMSMapServiceLayerResource cims = (IMSMapServiceLayerResource)cResource;
            cims.ClientVersion = this.ClientVersion;
            cims.ServiceName = this.ServiceName;

            // Runs after the IMS fields, so base properties and the sublayer mapping are applied
            // last. The result never has an error.
            this.SetResourceProperties(cResource); // set base properties to resource
            this.CheckSubLayerSettings((IStructuredMapResource)cResource);      // check sublayers settings

            return rRes;
        } 
        #endregion

        /// <summary>
        /// Called once, the first time LoadSubLayers needs a manager.
        /// </summary>
        protected override SubLayerManagerBase InitializeSubLayerManager()
        {
            return new SubLayerManagerIMS();
        }
    }
}
