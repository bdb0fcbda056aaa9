/*
 * Edit view model for a Mar map service resource with a proxy flag and an Extended flag, both true
 * by default. It follows the same pattern as the other structured editors. Initialize reads the
 * flags from a resource. CreateResource builds a Basic resource with URL and proxy, or a Full one
 * through RefreshResource. RefreshResource writes the flags, the base properties and the sublayer
 * settings, in that order.
 */
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;
using Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor.ResourceSubLayers;
using System;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor.ResourceEditorViewModel
{
    /// <summary>
    /// Edit a konstrukce MAR zdroje
    /// </summary>
    public class MarMapServiceLayerResourceEdit: StructuredMapResourceEdit
    {
        private Boolean _UseProxyUrl = true;
        private Boolean _Extended = true;
         
        #region Properties
        
        public Boolean UseProxyUrl 
        {
            get { return _UseProxyUrl; }
            set { _UseProxyUrl = value; NotifyPropertyChanged("UseProxyUrl"); }
        }
        public Boolean Extended
        {
            get { return _Extended; }
            set { _Extended = value; NotifyPropertyChanged("Extended"); }
        }
        #endregion

        #region MarMapServiceLayerResourceEdit specified methods
        /// <summary>
        /// Aktualizuje vlastnosti aktuálního (resp. masterského) zdroje dle zadaných hodnot.
        /// </summary>
        /// <param name="cResource"></param>
        internal override void Initialize(BasicMapResource cResource)
        {
            // cResource must be a MarMapServiceLayerResource; the cast throws otherwise.
            MarMapServiceLayerResource cMar = (MarMapServiceLayerResource)cResource;
            this.UseProxyUrl = cResource.UseProxyUrl;
            this.Extended = cMar.Extended;
        }
        
        /// <summary>
        /// Vytvoří zdroj
        /// </summary>
        /// <param name="cCreationMode"></param>
        internal override MapResourceEditResult CreateResource(ResourceCreationMode cCreationMode)
        {
            MarMapServiceLayerResource o = new MarMapServiceLayerResource();
            switch (cCreationMode)
            {
                // Basic mode sets only the URL and proxy flag and leaves Extended at the
                // resource's own default.
                case ResourceCreationMode.Basic:
                    o.Url = this.BasicSettings.Url;
                    o.UseProxyUrl = this.UseProxyUrl;
                    return new MapResourceEditResult() { MapResource = o };
                case ResourceCreationMode.Full:
                    return RefreshResource(o);
                // Unknown modes give an error result rather than throwing.
                default:
                    return new MapResourceEditResult { ErrMessage = "Mar zdroj se nepodařilo vytvořit." };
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
            MarMapServiceLayerResource cMar = (MarMapServiceLayerResource)cResource;
            cMar.Extended = this.Extended;

            // Applied after Extended. The returned result never has an error.
            this.SetResourceProperties(cResource); // set base properties to resource
            this.CheckSubLayerSettings((IStructuredMapResource)cResource);      // check sublayers settings

            return rRes;
        } 


        #endregion

        /// <summary>
        /// Supplies the manager that LoadSubLayers creates on first use.
        /// </summary>
        protected override SubLayerManagerBase InitializeSubLayerManager()
        {
            return new SubLayerManagerMar();
        }
    }
}
