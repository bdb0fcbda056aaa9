using Solvelin.WebGIS.Kernel.Interfaces;
using ESRI.ArcGIS.Client;
using Solvelin.WebGIS.Kernel.Project.Definitions;
using Solvelin.WebGIS.Kernel.Map.Layers;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel
{
    /// <summary>
    /// Specific implementation for AGS-FeatureService sources.
    /// </summary>
    public class FeatureServiceLayerResource : BasicMapResource
    {
        #region Public Members
        /// <summary>
        /// Access token.
        /// </summary>
        public string Token { get; set; }
        #endregion

        #region Properties
        /// <summary>
        /// Resource provider source; must be implemented.
        /// </summary>
        public override string SourceUrl
        {
            get
            {
                return this.Url;
            }
        }

        /// <summary>
        /// Resource provider name and url combo; must be implemented.
        /// </summary>
        public override string SourceIdentifier
        {
            get
            {
                return this.Url;
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Creates the layer.
        /// </summary>
        /// <returns></returns>
        public override Layer CreateLayer()
        {
            ArcGISFeatureServiceLayer target = new ArcGISFeatureServiceLayer();

            //primitives
            this.SetDefaults(target);
            target.Token = this.Token;
            target.Url = this.Url;
            return target;

        }//eof method

        /// <summary>
        /// Clones the specific part of an instance.
        /// </summary>
        /// <returns>Returns an instance with specific members cloned by an object's peculiarities.</returns>
        protected override BasicMapResource CloneGeneric()
        {
            return new FeatureServiceLayerResource()
            {
                Token = this.Token
            };
        }//eof method

        #endregion

    }//eoc
}//eons
