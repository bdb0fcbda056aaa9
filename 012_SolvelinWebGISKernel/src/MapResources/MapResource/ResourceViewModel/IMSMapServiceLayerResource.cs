using System.Collections.Generic;
using Solvelin.WebGIS.Kernel.Interfaces;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.ServiceLayer.IMS;
using Solvelin.WebGIS.Kernel.Project.Definitions;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel
{
    /// <summary>
    /// Specific implementation for IMS sources.
    /// </summary>
    public class IMSMapServiceLayerResource : BasicMapResource, IStructuredMapResource
    {
        #region Public Members
        /// <summary>
        /// Service name.
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// Client version.
        /// </summary>
        public string ClientVersion { get; set; }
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
                return string.Format("{0}/{1}", this.Url, this.ServiceName);
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public IMSMapServiceLayerResource()
            : base()
        {
            this.UseProxyUrl = true; //always
            this.ClientVersion = "9.3"; //default
        }//eof constructor
        #endregion

        #region Public Methods
        /// <summary>
        /// Creates the layer.
        /// </summary>
        /// <returns></returns>
        public override ESRI.ArcGIS.Client.Layer CreateLayer()
        {
            IMSMapServiceLayer target = new IMSMapServiceLayer(this.SpatialReferenceWKID);

            //primitives
            this.SetDefaults(target);
            target.ClientVersion = this.ClientVersion;
            target.ServiceName = this.ServiceName;
            target.ServerUrl = this.Url;

            return target;
        }//eof method

        /// <summary>
        /// Clones the specific part of an instance.
        /// </summary>
        /// <returns>Returns an instance with specific members cloned by an object's peculiarities.</returns>
        protected override BasicMapResource CloneGeneric()
        {
            IMSMapServiceLayerResource target = new IMSMapServiceLayerResource();

            //primitives
            target.ServiceName = this.ServiceName;
            target.ClientVersion = this.ClientVersion;
            target.HasDefaultVisibleLayers = this.HasDefaultVisibleLayers;

            //non-primitives
            MapResourceHelper helper = new MapResourceHelper();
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
