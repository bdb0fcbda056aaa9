/*
 * Wraps a Mar map service layer for the table of contents, mapping sub-layer names to service IDs
 * and keeping the layer's VisibleLayers in step with user toggles. It works with service layer IDs
 * throughout: GetDefaultVisibleLayers returns IDs, InitializeTocProperties compares them with each
 * layer's ID, and SetLayersVisibility edits the same ID list. InitializeTocProperties builds one
 * SubLayer per layer info, including its extent but no field collection. When the service has no
 * layer infos, it only makes the two closing calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solvelin.WebGIS.ServiceLayer.Mar;
using Solvelin.WebGIS.ServiceLayer;

namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
    public class MarMapServiceLayerProxy : StructuredLayerProxy
    {
        public string BaseUrl { get { return ((MarMapServiceLayer)this.Layer).BaseUrl; } }

        public override string Url
        {
            get
            {
                return ((MarMapServiceLayer)this.Layer).Url;
            }
        }

        public override string SourceUrl
        {
            get
            {
                // SourceUrl is the base URL, while SourceIdentifier below is the full Url.
                return BaseUrl;
            }
        }

        public override string SourceIdentifier
        {
            get
            {
                return Url;
            }
        }

        internal MarMapServiceLayerProxy(MarMapServiceLayer cLayer)
            : base((MarMapServiceLayer)cLayer)
        {
        }

        /// <summary>
        /// Returns the actual layerids from the layers names
        /// </summary>
        /// <param name="ServiceSubLayerNames">List of layer names</param>
        /// <returns>List of layer ids in the same order as the parameter list</returns>
        internal override int[] GetLayerIDs(List<string> ServiceSubLayerNames, PostInitializationMappingMode MappingMode)
        {
            return GetLayerIDs(ServiceSubLayerNames, MappingMode, false);
        }

        /// <summary>
        /// The lookup is always keyed by InternalID, whatever MappingMode says, and a repeated
        /// InternalID makes Dictionary.Add throw. Names are mapped in input order; unknown ones are
        /// dropped, or returned as -1 when IncludeMissings is set. Example: with a→4, names [a, z]
        /// give [4], or [4, -1].
        /// </summary>
        internal override int[] GetLayerIDs(List<string> ServiceSubLayerNames, PostInitializationMappingMode MappingMode, Boolean IncludeMissings)
        {
            var pLayer = (MarMapServiceLayer)this.Layer;
            var pDict = new Dictionary<string, int>();

            if (pLayer.Layers != null)
            {
                foreach (var l in pLayer.Layers)
                {
                    pDict.Add(l.InternalID, l.ID);
                }
            }

            List<int> pReturn = new List<int>();
            foreach (string l in ServiceSubLayerNames)
            {
                if (pDict.ContainsKey(l))
                {
                    pReturn.Add(pDict[l]);
                }
                else if (IncludeMissings)
                {
                    pReturn.Add(-1);
                }
            }

            return pReturn.ToArray();
        }

        /// <summary>
        /// Returns service layer IDs. If the service already lists visible layers, a layer is
        /// included when its ID is listed; otherwise its DefaultVisibility decides. Example: layers
        /// with IDs 10, 20 and 30 and VisibleLayers [20, 99] give [20].
        /// </summary>
        internal override int[] GetDefaultVisibleLayers()
        {
            var pLayer = (MarMapServiceLayer)this.Layer;

            List<int> pLayersList = new List<int>();
            var pLayerInfos = pLayer.Layers;
            var pVisibleLayers = pLayer.VisibleLayers;

            if (pLayerInfos != null)
            {
                for (int i = 0; i < pLayerInfos.Length; i++)
                {
                    if ((pVisibleLayers != null) && (pVisibleLayers.Length > 0))
                    {
                        foreach (int pVL in pVisibleLayers)
                        {
                            if (pVL == pLayerInfos[i].ID)
                            {
                                pLayersList.Add(pLayerInfos[i].ID);
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (pLayerInfos[i].DefaultVisibility)
                        {
                            pLayersList.Add(pLayerInfos[i].ID);
                        }
                    }
                }
            }

            return pLayersList.ToArray();
        }

        internal override void InitializeTocProperties()
        {
            var pLayer = (MarMapServiceLayer)this.Layer;

            List<int> pLayersList = new List<int>(GetDefaultVisibleLayers());

            var pLayerInfos = ((MarMapServiceLayer)this.Layer).Layers;
            if (pLayerInfos != null)
            {
                ShowSubLayers = DefaultShowSubLayers ? true : false;
                Boolean pVisibilityFromService = false;

                for (int i = 0; i < pLayerInfos.Length; i++)
                {
                    SubLayer pSubLayer = new SubLayer(pLayerInfos[i].ID,
                        pLayerInfos[i].InternalID, pLayerInfos[i].Alias,
                        pLayerInfos[i].MinScale, pLayerInfos[i].MaxScale, 
                        pLayerInfos[i].Extent);

                    SubLayers.Add(pSubLayer);

                    // A single sub-layer is always shown, and its ID is added to the list, so the
                    // visible layers written back below include it even if the service did not
                    // list it.
                    if (pLayerInfos.Length == 1)
                    {
                        pVisibilityFromService = pLayersList.Contains(pLayerInfos[i].ID);
                        pSubLayer.IsVisible = true;
                        pLayersList.Add(pSubLayer.ID);
                    }
                    else
                    {
                        pSubLayer.IsVisible = pLayersList.Contains(pLayerInfos[i].ID);
                    }
                }

                if (pVisibilityFromService && DefaultVisibility)
                {
                    Visibility = true;
                }
                else
                {
                    Visibility = DefaultVisibility;
                }

                // An empty list is not written back, so the service keeps its own list.
                if (pLayersList.Count > 0)
                {
                    pLayer.VisibleLayers = pLayersList.ToArray();
                }
            }

            // These calls come after SubLayers and Visibility are fully set, so they work on the
            // final state.
            this.SetFilterDriverVisibility();

            this.PostInitTocProperties();
        }

        /// <summary>
        /// Merges requests into the currently visible IDs: true adds an absent ID, false removes a
        /// present one. Example: visible [10, 30] with {20: true, 30: false} gives [10, 20].
        /// </summary>
        public override void SetLayersVisibility(Dictionary<int, bool> Layers)
        {
            var pTheLayer = (MarMapServiceLayer)this.Layer;
            List<int> pLayersList = new List<int>(this.GetActualVisibleLayers());
            foreach (var pKVP in Layers)
            {
                if (pKVP.Value)
                {
                    if (!pLayersList.Contains(pKVP.Key))
                    {
                        pLayersList.Add(pKVP.Key);
                    }
                }
                else
                {
                    if (pLayersList.Contains(pKVP.Key))
                    {
                        pLayersList.Remove(pKVP.Key);
                    }
                }
            }

            pTheLayer.VisibleLayers = pLayersList.ToArray();
        }

        /// <summary>
        /// Switches between the shared default proxy and direct access; GetUseProxyURL tests
        /// ProxyURL for null.
        /// </summary>
        public override void SetUseProxyURL(bool UseProxyUrl)
        {
            ((MarMapServiceLayer)this.Layer).ProxyURL = (UseProxyUrl ? UriProxyHandler.DefaultProxyUrl : null);
        }

        protected override Boolean GetUseProxyURL()
        {
            if (((MarMapServiceLayer)this.Layer).ProxyURL != null)
                return true;
            return false;
        }
    }
}
