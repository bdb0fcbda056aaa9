using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using Solvelin.WebGIS.Kernel.Project.Definitions;
using Solvelin.WebGIS.Kernel.General;
using ESRI.ArcGIS.Client;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResource
{
    /// <summary>
    /// Provides general MapResource tools.
    /// </summary>
    internal class MapResourceHelper
    {
        /// <summary>
        /// Clones a visible layer collection.
        /// </summary>
        /// <param name="cInput">Instance to be cloned.</param>
        /// <returns></returns>
        public List<string> CloneVisibleLayers(List<string> cInput)
        {
            if (cInput != null)
                return new List<string>(cInput);
            else
                return cInput;
        }//eof method

        /// <summary>
        /// Clones a filtered layer collection.
        /// </summary>
        /// <param name="cInput">Instance to be cloned.</param>
        /// <returns></returns>
        public List<string> CloneFilteredLayers(List<string> cInput)
        {
            if (cInput != null)
                return new List<string>(cInput);
            else
                return cInput;
        }//eof method

        /// <summary>
        /// Clones a customized sublayer-names mapping collection.
        /// </summary>
        /// <param name="cInput">Instance to be cloned.</param>
        /// <returns></returns>
        public Dictionary<string, string> CloneSubLayerNamesMapping(Dictionary<string, string> cInput)
        {
            if (cInput != null)
                return new Dictionary<string, string>(cInput);
            else
                return cInput;
        }//eof method

        /// <summary>
        /// Clones a copyright mapping collection.
        /// </summary>
        /// <param name="cInput">Instance to be cloned.</param>
        /// <returns></returns>
        public Dictionary<string, XCopyright> CloneCopyrightMapping(Dictionary<string, XCopyright> cInput)
        {
            if (cInput != null)
                return cInput.ToDictionary(x => x.Key, x => x.Value.Clone());
            else
                return cInput;
        }//eof method

        /// <summary>
        /// Clones a metadata mapping collection.
        /// </summary>
        /// <param name="cInput">Instance to be cloned.</param>
        /// <returns></returns>
        public Dictionary<string, XMetadata> CloneMetadataMapping(Dictionary<string, XMetadata> cInput)
        {
            if (cInput != null)
                return cInput.ToDictionary(x => x.Key, x => x.Value.Clone());
            else
                return cInput;
        }//eof method

        /// <summary>
        /// Clones a layer-definitions collection.
        /// </summary>
        /// <param name="cInput">Instance to be cloned.</param>
        /// <returns></returns>
        public ObservableCollection<LayerDefinition> CloneLayerDefinitions(ObservableCollection<LayerDefinition> cInput)
        {
            if (cInput != null)
                return new ObservableCollection<LayerDefinition>(cInput.Select(x => new LayerDefinition() { LayerID = x.LayerID, Definition = x.Definition }));
            else
                return cInput;
        }//eof method

        /// <summary>
        /// Clones a metadata instance.
        /// </summary>
        /// <param name="cInput">Instance to be cloned.</param>
        /// <returns></returns>
        public MetadataUnit CloneMetadata(MetadataUnit cInput)
        {
            if (cInput != null)
                return cInput.Clone();
            else
                return cInput;
        }//eof method

        /// <summary>
        /// Clones a copyright instance.
        /// </summary>
        /// <param name="cInput">Instance to be cloned.</param>
        /// <returns></returns>
        public CopyrightUnit CloneCopyright(CopyrightUnit cInput)
        {
            if (cInput != null)
                return cInput.Clone();
            else
                return cInput;
        }//eof method

    }//eoc
}//eons
