using System;
using System.Collections.Generic;
using System.Linq;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.Project.Definitions;
using Solvelin.WebGIS.ServiceLayer;
using Solvelin.WebGIS.ServiceLayer.IMS;
using Solvelin.WPFTools;
using ESRI.ArcGIS.Client;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor.ResourceSubLayers
{
    public abstract class SubLayerManagerBase : ViewModelBase
    {
        internal event EventHandler OnInit;
        internal event EventHandler OnInitFailed;

        /// <summary>
        /// Set in PostLayerInitialized; true when the service reports at least one default-visible
        /// sublayer.
        /// </summary>
        internal bool ResourceHasDefaultVisibleSubLayers;

        internal System.Collections.ObjectModel.ObservableCollection<MapResourceSubLayer> SubLayers { get; set; }
        protected IStructuredMapResource Resource { get; set; }

        internal abstract void LoadSubLayers(IStructuredMapResource Resource);

        protected void NotifyInit()
        {
            if(OnInit != null)
            {
                OnInit(this, new EventArgs());
            }
        }

        protected void pLayer_InitializationFailed(object sender, EventArgs e)
        {
            if(OnInitFailed != null)
            {
                // The manager, not the failed layer, is passed as sender, and the event arguments
                // are null.
                OnInitFailed(this, null);
            }
        }

        protected void PostLayerInitialized(Layer cLayer)
        {
            // The proxy from the factory is cast to StructuredLayerProxy. A layer type whose proxy
            // is not structured throws InvalidCastException here.
            var lProxyClass = (StructuredLayerProxy)MapLayerProxyFactory.CreateLayerProxy(cLayer);
            var DefaultVisibleLayers = lProxyClass.GetDefaultVisibleLayers();
            ResourceHasDefaultVisibleSubLayers = DefaultVisibleLayers.Length > 0;

            CheckVisibility(DefaultVisibleLayers);
            CheckFilter();
            CheckNameMapping();
            CheckCopyrightMapping();
            CheckMetadataMapping();

            // Raised only after every Check step, so listeners see SubLayers in their final state.
            NotifyInit();

        }

        protected Dictionary<int, string> GetFullLayerNames(ESRI.ArcGIS.Client.LayerInfo[] Layers)
        {
            // Walks the layers in order. Each group layer records a path prefix for its child IDs
            // in lProcessedDict, and each leaf gets a name prefixed with its path in brackets. For
            // example, group 0 Roads with children 1 and 2 followed by leaf 1 Highways gives
            // [Roads]Highways. A nested group concatenates names with no separator: A containing B
            // containing leaf C gives [AB]C. A parent must come before its children for the prefix
            // to be found. A child ID listed under two groups makes Add throw. Group layers
            // themselves get no entry in the result.
            var lResultDict = new Dictionary<int, string>();
            var lProcessedDict = new Dictionary<int, string>();
            foreach (var lLayer in Layers)
            {
                string lLayerPath = lProcessedDict.ContainsKey(lLayer.ID) ? lProcessedDict[lLayer.ID] : "";
                if (lLayer.SubLayerIds != null && lLayer.SubLayerIds.Length > 0)
                {
                    foreach (int lID in lLayer.SubLayerIds)
                    {
                        lProcessedDict.Add(lID, string.Format("{0}{1}", lLayerPath, lLayer.Name));
                    }
                }
                else
                {
                    string lNameAppender = string.IsNullOrEmpty(lLayerPath) ? "" : string.Format("[{0}]", lLayerPath);
                    lResultDict.Add(lLayer.ID, string.Format("{0}{1}", lNameAppender, lLayer.Name));
                }
            }
            return lResultDict;
        }

        protected void CheckVisibility(int[] DefaultVisibleLayers)
        {
            // Stored visibility overrides every sublayer's flag, matching InternalID without
            // regard to case. Only when nothing is stored are the service defaults used.
            if(Resource.VisibleLayers != null)
            {
                foreach (var item in SubLayers)
                {
                    item.IsVisible = CheckListContainsValue(Resource.VisibleLayers, item.InternalID);
                }
            }
            else
            {
                foreach (var item in DefaultVisibleLayers)
                {
                    // Each default-visible ID is used directly as a position in SubLayers. An ID
                    // outside the list's range throws ArgumentOutOfRangeException.
                    SubLayers[item].IsVisible = true;
                }
            }
        }

        protected void CheckFilter()
        {
            // With no stored filter list, IsFiltered keeps whatever value the sublayer already
            // had.
            if(Resource.FilteredLayers != null)
            {
                foreach (var item in SubLayers)
                {
                    item.IsFiltered = CheckListContainsValue(Resource.FilteredLayers, item.InternalID);
                }
            }
        }

        protected void CheckNameMapping()
        {
            if(Resource.SubLayerNamesMapping != null)
            {
                foreach (var item in SubLayers)
                {
                    // Keys are matched against InternalID without regard to case, and the matched
                    // key is then used to index the mapping. A sublayer with no matching or a
                    // blank key gets a null Alias.
                    var lNameMapping = Resource.SubLayerNamesMapping.FirstOrDefault(x => x.Key.Equals(item.InternalID,
                        StringComparison.InvariantCultureIgnoreCase));
                    item.Alias = string.IsNullOrWhiteSpace(lNameMapping.Key) ? null : Resource.SubLayerNamesMapping[lNameMapping.Key];
                }
            }
        }

        protected void CheckCopyrightMapping()
        {
            if(Resource.CopyrightMapping != null)
            {
                foreach (var item in SubLayers)
                {
                    var lCopyrightMapping = Resource.CopyrightMapping.FirstOrDefault(x => x.Key.Equals(item.InternalID,
                        StringComparison.InvariantCultureIgnoreCase));
                    item.Copyright = string.IsNullOrWhiteSpace(lCopyrightMapping.Key) ? null :
                        Resource.CopyrightMapping[lCopyrightMapping.Key].ToString();
                }
            }
        }

        protected void CheckMetadataMapping()
        {
            if(Resource.MetadataMapping != null)
            {
                foreach (var item in SubLayers)
                {
                    var lMetadataMapping = Resource.MetadataMapping.FirstOrDefault(x => x.Key.Equals(item.InternalID,
                        StringComparison.InvariantCultureIgnoreCase));
                    item.Metadata = string.IsNullOrWhiteSpace(lMetadataMapping.Key) ? null :
                        Resource.MetadataMapping[lMetadataMapping.Key].ToString();
                }                
            }
        }

        private bool CheckListContainsValue(IList<string> cList, string cValue)
        {
            // Case-insensitive membership test over the stored list of sublayer IDs.
            return cList.FirstOrDefault(x => x.Equals(cValue, 
                StringComparison.InvariantCultureIgnoreCase)) != null;
        }
    }

    public class SubLayerManagerAGSd : SubLayerManagerBase
    {
        internal override void LoadSubLayers(IStructuredMapResource cResource)
        {
            this.Resource = cResource;
            var pResource = (MapResource.ResourceViewModel.DynamicMapServiceLayerResource)cResource;
            Layer pLayer = null;

            // The dynamic layer gets only the resource URL before Initialize is called.
            pLayer = new ArcGISDynamicMapServiceLayer()
            {
                Url = pResource.Url
            };

            pLayer.Initialized += new EventHandler<EventArgs>(pLayer_Initialized);
            pLayer.InitializationFailed += new EventHandler<EventArgs>(pLayer_InitializationFailed);
            pLayer.Initialize();
        }

        void pLayer_Initialized(object sender, EventArgs e)
        {
            // Starting with an empty collection means the Check steps have a list to iterate even
            // when the service reports no layers.
            this.SubLayers = new System.Collections.ObjectModel.ObservableCollection<MapResourceSubLayer>();

            var pLayer = (ArcGISDynamicMapServiceLayer)sender;
            if (pLayer.Layers != null)
            {
                this.SubLayers = new System.Collections.ObjectModel.ObservableCollection<MapResourceSubLayer>();

                var lFullLayerNames = GetFullLayerNames(pLayer.Layers);
                foreach (var item in pLayer.Layers)
                {
                    this.SubLayers.Add(new MapResourceSubLayer
                    {
                        InternalID = lFullLayerNames.ContainsKey(item.ID) ? lFullLayerNames[item.ID] : item.Name,
                        Name = item.Name,
                        HasSublayers = (item.SubLayerIds != null && item.SubLayerIds.Length > 0)
                    });
                }
            }

            PostLayerInitialized((Layer)sender);
        }
    }

    public class SubLayerManagerIMS : SubLayerManagerBase
    {
        internal override void LoadSubLayers(IStructuredMapResource cResource)
        {
            this.Resource = cResource;
            var pResource = (MapResource.ResourceViewModel.IMSMapServiceLayerResource)cResource;
            Layer pLayer = null;

            IMSMapServiceLayer CurLayer = new IMSMapServiceLayer();
            CurLayer.ServerUrl = pResource.Url;
            CurLayer.ServiceName = pResource.ServiceName;
            // The default proxy address from UriProxyHandler is applied only when the resource
            // asks for a proxy.
            if (pResource.UseProxyUrl)
            {
                CurLayer.ProxyURL = UriProxyHandler.DefaultProxyUrl;
            }
            pLayer = CurLayer;

            pLayer.Initialized += new EventHandler<EventArgs>(pLayer_Initialized);
            pLayer.InitializationFailed += new EventHandler<EventArgs>(pLayer_InitializationFailed);
            pLayer.Initialize();
        }

        void pLayer_Initialized(object sender, EventArgs e)
        {
            this.SubLayers = new System.Collections.ObjectModel.ObservableCollection<MapResourceSubLayer>();

            var pLayer = (IMSMapServiceLayer)sender;
            if (pLayer.Layers != null)
            {
                this.SubLayers = new System.Collections.ObjectModel.ObservableCollection<MapResourceSubLayer>();

                // Each IMS layer's InternalID becomes the sublayer key, and its Alias becomes the
                // displayed Name.
                foreach (Solvelin.WebGIS.ServiceLayer.LayerInfo item in pLayer.Layers)
                {
                    this.SubLayers.Add(new MapResourceSubLayer
                    {
                        InternalID = item.InternalID,
                        Name = item.Alias
                    });
                }
            }

            PostLayerInitialized((Layer)sender);
        }
    }
}
