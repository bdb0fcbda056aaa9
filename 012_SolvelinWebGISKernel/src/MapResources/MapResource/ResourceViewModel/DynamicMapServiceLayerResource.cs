using System.Collections.Generic;
using Solvelin.WebGIS.Kernel.Interfaces;
using Solvelin.WebGIS.ServiceLayer;
using System.Collections.ObjectModel;
using ESRI.ArcGIS.Client;
using Solvelin.WebGIS.Kernel.Project.Definitions;
using Solvelin.WebGIS.Kernel.General;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel
{
    /// <summary>
    /// Specific implementation for AGS-DynamicMapService sources.
    /// </summary>
    public class DynamicMapServiceLayerResource : BasicMapResource, IStructuredMapResource
    {
        #region Public Members
        /// <summary>
        /// Client caching on/off.
        /// </summary>
        public bool DisableClientCaching { get; set; }

        /// <summary>
        /// Image format type.
        /// </summary>
        public ArcGISDynamicMapServiceLayer.RestImageFormat ImageFormat { get; set; }

        /// <summary>
        /// Layer Definitions.
        /// </summary>
        public ObservableCollection<LayerDefinition> LayerDefinitions { get; set; }
        
        /// <summary>
        /// Access token.
        /// </summary>
        public string Token { get; set; }
        #endregion

        #region Interface IStructuredMapResource Public Memebers
        /// <summary>
        /// Visible layers.
        /// </summary>
        public List<string> VisibleLayers { get; set; }

        /// <summary>
        /// Filtered layers.
        /// </summary>
        public List<string> FilteredLayers { get; set; }

        /// <summary>
        /// Has default visible layers; according to server description.
        /// </summary>
        public bool HasDefaultVisibleLayers { get; set; }

        /// <summary>
        /// Sublayer names update map; layername-new name.
        /// </summary>
        public Dictionary<string, string> SubLayerNamesMapping { get; set; }

        /// <summary>
        /// Copyright mapping.
        /// </summary>
        public Dictionary<string, XCopyright> CopyrightMapping { get; set; }

        /// <summary>
        /// Metadata mapping.
        /// </summary>
        public Dictionary<string, XMetadata> MetadataMapping { get; set; }
        #endregion

        #region  Properties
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

        #region Private Methods
        /// <summary>
        /// Clone layer definition collection.
        /// </summary>
        /// <param name="SourceLayerDefinitions">Collection to be copied.</param>
        /// <returns>Returns the copy.</returns>
        private ObservableCollection<LayerDefinition> CloneLayerDefinitions(ObservableCollection<LayerDefinition> SourceLayerDefinitions)
        {
            ObservableCollection<LayerDefinition> TargetLayerDefinitions = new ObservableCollection<LayerDefinition>();
            
            if (SourceLayerDefinitions != null)
            {
                foreach (LayerDefinition LayerDefinition in SourceLayerDefinitions)
                {
                    LayerDefinition NewLayerDefinition = new LayerDefinition();
                    NewLayerDefinition.LayerID = LayerDefinition.LayerID;
                    NewLayerDefinition.Definition = LayerDefinition.Definition;

                    TargetLayerDefinitions.Add(NewLayerDefinition);
                }
            }
            return TargetLayerDefinitions;
        }//eof method
        #endregion

        #region Public Methods
        /// <summary>
        /// Creates the layer.
        /// </summary>
        /// <returns></returns>
        public override Layer CreateLayer()
        {
            ArcGISDynamicMapServiceLayer target = new ArcGISDynamicMapServiceLayer();

            //primitives
            this.SetDefaults(target);
            target.DisableClientCaching = this.DisableClientCaching;
            target.ImageFormat = this.ImageFormat;
            target.LayerDefinitions = this.CloneLayerDefinitions(this.LayerDefinitions);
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
            DynamicMapServiceLayerResource target = new DynamicMapServiceLayerResource();

            //primitives
            target.DisableClientCaching = this.DisableClientCaching;
            target.ImageFormat = this.ImageFormat;
            target.Token = this.Token;
            target.HasDefaultVisibleLayers = this.HasDefaultVisibleLayers;

            //non-primitives
            MapResourceHelper helper = new MapResourceHelper();
            target.LayerDefinitions = helper.CloneLayerDefinitions(this.LayerDefinitions);
            target.VisibleLayers = helper.CloneVisibleLayers(this.VisibleLayers);
            target.FilteredLayers = helper.CloneFilteredLayers(this.FilteredLayers);
            target.SubLayerNamesMapping = helper.CloneSubLayerNamesMapping(this.SubLayerNamesMapping);
            target.CopyrightMapping = helper.CloneCopyrightMapping(this.CopyrightMapping);
            target.MetadataMapping = helper.CloneMetadataMapping(this.MetadataMapping);
            return target;
        }//eof method

        #endregion

    }//eoc
}//eons
