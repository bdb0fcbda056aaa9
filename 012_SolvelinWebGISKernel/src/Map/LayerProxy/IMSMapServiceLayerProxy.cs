/*
 * Wraps an IMS map service layer for the table of contents. It translates between sub-layer names,
 * array positions and service IDs, and keeps the service's visible-layer list in step with user
 * toggles. InitializeTocProperties builds SubLayers from the service's layer infos and field lists
 * and seeds their visibility from GetDefaultVisibleLayers; when the layer infos are null it only
 * makes the two closing calls. The constructor hooks the layer's map and legend events: a map
 * refresh may request a new legend, and a legend refresh replaces LegendDef with one image.
 * _LastExtentDef links these paths and lets FilterApply re-request the legend for the last extent
 * seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solvelin.WebGIS.Kernel.Map.Legend;
using Solvelin.WebGIS.ServiceLayer;
using Solvelin.WebGIS.ServiceLayer.IMS;

namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
    public class IMSMapServiceLayerProxy : StructuredQueryableLayerProxy
    {
        /// <summary>
        /// Last extent reported by an unforced map refresh. RefreshLegend compares its scale with
        /// the new extent's scale, and FilterApply reuses it to force a refresh. It stays null
        /// until the first map refresh.
        /// </summary>
        private MapExtentDef _LastExtentDef = null;

        public string BaseUrl { get { return ((IMSMapServiceLayer)this.Layer).GetUrl(); } }

        public override string Url
        {
            get
            {
                return ((IMSMapServiceLayer)this.Layer).ServerUrl;
            }
        }

        public override string SourceUrl
        {
            get
            {
                // IMS layers expose no separate source URL, so callers get an empty string rather
                // than null.
                return String.Empty;
            }
        }

        public override string SourceIdentifier
        {
            get
            {
                // Joins the server URL and the service name with a slash, so two services on the
                // same server get different identifiers.
                return String.Format("{0}/{1}", Url, ((IMSMapServiceLayer)this.Layer).ServiceName);
            }
        }

        /// <summary>
        /// Initializes a new instance of the IMSMapServiceLayerProxy class.
        /// </summary>
        public IMSMapServiceLayerProxy(IMSMapServiceLayer Layer)
            : base(Layer)
        {
            // The map-refresh handler requests legends and the legend-refresh handler consumes the
            // result, so both are attached together here.
            this.LegendEnabled = true;
            Layer.OnMapRefreshed += Layer_OnMapRefreshed;
            Layer.OnLegendRefreshed += Layer_OnLegendRefreshed;
        }

        /// <summary>
        /// Returns the actual layerids from the layers names
        /// </summary>
        /// <param name="ServiceSubLayerNames">List of layer names</param>
        /// <returns>List of layer ids in the same order as the parameter list</returns>
        internal override int[] GetLayerIDs(List<string> ServiceSubLayerNames, PostInitializationMappingMode MappingMode)
        {
            // Without IncludeMissings, unknown names are dropped, so the result can be shorter
            // than the input and positions no longer line up with it.
            return GetLayerIDs(ServiceSubLayerNames, MappingMode, false);
        }

        internal override int[] GetLayerIDs(List<string> ServiceSubLayerNames, PostInitializationMappingMode MappingMode, Boolean IncludeMissings)
        {
            return GetLayerIDsX(ServiceSubLayerNames, MappingMode, IncludeMissings);
        }

        /// <summary>
        /// Builds a name-to-ID lookup keyed by InternalID or by Alias, depending on MappingMode,
        /// then maps each requested name in input order. Any other mapping mode leaves the lookup
        /// empty, so every name counts as missing. Example: with a→3 and b→5, names [a, x, b] give
        /// [3, 5], or [3, -1, 5] when IncludeMissings is set.
        /// </summary>
        private int[] GetLayerIDsX(List<string> ServiceSubLayerNames, PostInitializationMappingMode MappingMode, Boolean IncludeMissings)
        {
            var pLayer = (IMSMapServiceLayer)this.Layer;
            var pDict = new Dictionary<string, int>();

            if (pLayer.Layers != null)
            {
                foreach (var l in pLayer.Layers)
                {
                    switch (MappingMode)
                    {
                        case PostInitializationMappingMode.ID:
                            // Dictionary.Add throws if two layers share an InternalID.
                            pDict.Add(l.InternalID, l.ID);
                            break;
                        case PostInitializationMappingMode.Alias:
                            // Aliases may repeat: the first layer with a given alias wins and
                            // later ones are skipped.
                            if (!pDict.ContainsKey(l.Alias)) pDict.Add(l.Alias, l.ID);
                            break;
                        default:
                            break;
                    }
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
        /// Returns positions in the Layers array, not service IDs. If the service already lists
        /// visible layers, a position is included when that list contains it; otherwise each
        /// layer's DefaultVisibility decides. Example: five layers and VisibleLayers [2, 7] give
        /// [2], because no layer sits at position 7.
        /// </summary>
        internal override int[] GetDefaultVisibleLayers()
        {
            var pLayer = (IMSMapServiceLayer)this.Layer;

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
                            if (pVL == i)
                            {
                                pLayersList.Add(i);
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (pLayerInfos[i].DefaultVisibility)
                        {
                            pLayersList.Add(i);
                        }
                    }
                }
            }

            return pLayersList.ToArray();
        }

        internal override void InitializeTocProperties()
        {
            var pLayer = (IMSMapServiceLayer)this.Layer;

            // These are positions, so they are checked against the loop index i below, not against
            // layer IDs.
            List<int> pLayersList = new List<int>(GetDefaultVisibleLayers());

            var pLayerInfos = ((IMSMapServiceLayer)this.Layer).Layers;
            if (pLayerInfos != null)
            {
                ShowSubLayers = DefaultShowSubLayers ? true : false;
                Boolean pVisibilityFromService = false;

                for (int i = 0; i < pLayerInfos.Length; i++)
                {
                    SubLayer pSubLayer = new SubLayer(pLayerInfos[i].ID,
                        pLayerInfos[i].InternalID, pLayerInfos[i].Alias,
                        pLayerInfos[i].MinScale, pLayerInfos[i].MaxScale, null, pLayerInfos[i].FeatureType);

                    SubLayers.Add(pSubLayer);

                    // A single sub-layer is always shown as visible. Whether the service listed
                    // position 0 is only kept in pVisibilityFromService for the layer-level
                    // visibility decision.
                    if (pLayerInfos.Length == 1)
                    {
                        pVisibilityFromService = pLayersList.Contains(0);
                        pSubLayer.IsVisible = true;
                    }
                    else
                    {
                        pSubLayer.IsVisible = pLayersList.Contains(i);
                    }

                    // FieldsOfLayers is read at the same position i as Layers, so the two arrays
                    // must share order and length. A null entry leaves the sub-layer without a
                    // field collection.
                    var pFields = pLayer.FieldsOfLayers[i];
                    if (pFields != null)
                    {
                        SubLayerFieldCollection pSubLayerFields = new SubLayerFieldCollection();
                        foreach (var pField in pFields.Fields)
                        {
                            pSubLayerFields.Fields.Add(new SubLayerField(pField.Name, pField.Name,
                                pField.DBName, pField.Type, pField.Length));
                        }

                        pSubLayer.FieldCollection = pSubLayerFields;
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

                // An empty list is not written back, so the service keeps its own visible-layer
                // list when nothing was found visible.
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
        /// Starts from the currently visible layers and applies each request. True adds the key if
        /// it is absent, false removes it if present, and keys are used as given without checking
        /// that such a layer exists. Example: visible [0, 2] with {1: true, 2: false} gives [0, 1];
        /// newly shown keys go to the end.
        /// </summary>
        public override void SetLayersVisibility(Dictionary<int, bool> Layers)
        {
            var pTheLayer = (IMSMapServiceLayer)this.Layer;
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
        /// Switches between the shared default proxy and direct access. GetUseProxyURL reports the
        /// choice by testing ProxyURL for null.
        /// </summary>
        public override void SetUseProxyURL(bool UseProxyUrl)
        {
            ((IMSMapServiceLayer)this.Layer).ProxyURL = (UseProxyUrl ? UriProxyHandler.DefaultProxyUrl : null);
        }

        protected override Boolean GetUseProxyURL()
        {
            if (((IMSMapServiceLayer)this.Layer).ProxyURL != null)
                return true;
            return false;
        }

        protected override void FilterApply()
        {
            // Base filtering runs first, then the legend is forced to refresh for the last extent.
            // If no map refresh has happened yet, _LastExtentDef is null and nothing is requested.
            base.FilterApply();

            this.RefreshLegend(_LastExtentDef, true);
        }

        private void Layer_OnMapRefreshed(object sender, MapExtentDef e)
        {
            // Map refreshes never force a legend request; RefreshLegend decides from the change in
            // scale.
            RefreshLegend(e, false);
        }

        /// <summary>
        /// Requests a legend for the given extent and pixel size; a null extent does nothing.
        /// Unless forced, it compares the rounded scale of the new extent with the last one and
        /// requests only when they differ, so panning at a fixed zoom does not reload the legend.
        /// The first call always requests, because the missing last extent counts as -1.
        /// </summary>
        private void RefreshLegend(MapExtentDef MapExtentDef, Boolean ForceRefresh)
        {
            if (MapExtentDef != null)
            {
                var pLayer = this.Layer as IMSMapServiceLayer;

                Boolean pDoRefreshLegend = ForceRefresh;

                if (!ForceRefresh)
                {
                    Double pLastLayerRatio = (MapExtentDef == null) ? -1 : this.GetRatio(MapExtentDef);
                    Double pLayerRatio = (_LastExtentDef == null) ? -1 : this.GetRatio(_LastExtentDef);

                    pDoRefreshLegend = (pLastLayerRatio != pLayerRatio);

                    // Only unforced calls store the extent, so a forced refresh after filtering
                    // never replaces the extent that came from the map.
                    _LastExtentDef = MapExtentDef;
                }

                if (pDoRefreshLegend)
                {
                    List<string> pLayerIDs = null;

                    // With a filter applied, only feature-class sub-layers marked as filtered are
                    // sent; otherwise every feature-class layer of the service is sent. Other
                    // feature types are never included. With no filter and no layer infos, null is
                    // passed.
                    if (this.FilterApplied)
                    {
                        pLayerIDs = this.SubLayers.Where(n => n.FeatureType.Equals("featureclass",
                            StringComparison.InvariantCultureIgnoreCase) && n.IsFiltered).Select(n => n.InternalID).ToList();
                    }
                    else
                    {
                        if (pLayer.Layers != null)
                            pLayerIDs = pLayer.Layers.Where(n => n.FeatureType.Equals("featureclass",
                                StringComparison.InvariantCultureIgnoreCase)).Select(n => n.InternalID).ToList();
                    }

                    pLayer.GetLegendUrl(MapExtentDef.Extent,
                       MapExtentDef.Width,
                       MapExtentDef.Height,
                       pLayerIDs);
                }
            }
        }

        /// <summary>
        /// Turns the extent's map width into a scale number. Pixel width divided by 96 gives
        /// inches, times 2.54 gives centimetres, and divided by 100 gives metres on screen.
        /// Example: 960 px is 0.254 m, so an extent 2540 units wide gives 10000. Rounding to a
        /// whole number keeps tiny differences from counting as a scale change.
        /// </summary>
        private Double GetRatio(MapExtentDef Def)
        {
            return Math.Round(Def.Extent.Width / ((Def.Width / 96) * 2.54 / 100), 0);
        }

        /// <summary>
        /// Wraps the sender's legend URL in one image with an empty label and replaces all existing
        /// sub-layer legends with it, so the legend is a single combined picture. The sender must
        /// be an IMSMapServiceLayer, or the cast fails.
        /// </summary>
        private void Layer_OnLegendRefreshed(object sender, EventArgs e)
        {
            System.Windows.Media.Imaging.BitmapImage pBmpImg = new System.Windows.Media.Imaging.BitmapImage(new Uri(((IMSMapServiceLayer)sender).LegendURL, UriKind.RelativeOrAbsolute));

            SubLayerLegendUnit pSub = new SubLayerLegendUnit();
            pSub.LegendCategories.Add(new LegendCategory()
            {
                ImgSource = pBmpImg,
                Label = String.Empty
            });

            this.LegendDef.SubLayerLegends.Clear();
            this.LegendDef.SubLayerLegends.Add(pSub);
        }
    }
}
