/*
 * Adapts an ArcGIS dynamic map service layer to the proxy hierarchy by turning the service's flat
 * layer list into table-of-contents sublayers, legend units and visibility lists.
 * InitializeTocProperties drives setup. It builds the full-name table, picks the initially visible
 * leaf IDs, creates one SubLayer per leaf, writes the visible IDs back to the service layer and
 * then requests the legend. GetLayerIDs reads the name table that setup fills, so it has to run
 * after InitializeTocProperties. FilterApply ties filtering to the legend by re-evaluating which
 * legend units are shown.
 */
using Solvelin.WebGIS.Kernel.General;
using Solvelin.WebGIS.Kernel.Interfaces;
using Solvelin.WebGIS.Kernel.Map.Legend;
using Solvelin.WebGIS.ServiceLayer;
using ESRI.ArcGIS.Client;
using LayerInfo = ESRI.ArcGIS.Client.LayerInfo;
using ESRI.ArcGIS.Client.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
    public class DynamicMapServiceLayerProxy : StructuredQueryableLayerProxy, ISecuredLayerProxy
    {
        public override string Url
        {
            get { return ((ArcGISDynamicMapServiceLayer)Layer).Url; }
        }

        public override string SourceUrl
        {
            get { return Url; }
        }

        public override string SourceIdentifier
        {
            get { return Url; }
        }

        public ArcGISDynamicMapServiceLayer.RestImageFormat ImageFormat
        {
            get { return ((ArcGISDynamicMapServiceLayer)Layer).ImageFormat; }
        }

        /// <summary>
        /// Maps each leaf sublayer ID to its group-prefixed name from GetFullLayerNames; group
        /// layers get no entry. It stays null until InitializeTocProperties runs with a non-null
        /// layer list.
        /// </summary>
        internal Dictionary<int, string> LayerNamesInfo { get; private set; }

        public string Token
        {
            get { return ((ArcGISDynamicMapServiceLayer)Layer).Token; }
            set { ((ArcGISDynamicMapServiceLayer)Layer).Token = value; }
        }

        internal DynamicMapServiceLayerProxy(ArcGISDynamicMapServiceLayer cLayer)
            : base(cLayer)
        {
            LegendEnabled = true;
        }

        internal override int[] GetLayerIDs(List<string> ServiceSubLayerNames, PostInitializationMappingMode MappingMode)
        {
            return GetLayerIDs(ServiceSubLayerNames, MappingMode, false);
        }

        /// <summary>
        /// Translates sublayer names into service IDs by matching them, ignoring case, against the
        /// full names in LayerNamesInfo. A name that matches nothing is dropped, or becomes -1 with
        /// IncludeMissings so the result lines up with the input. Example: with leaves Roads (ID 3)
        /// and [Admin]Borders (ID 5), the names roads and Rivers yield [3], or [3, -1] with
        /// IncludeMissings.
        /// </summary>
        internal override int[] GetLayerIDs(List<string> ServiceSubLayerNames, PostInitializationMappingMode MappingMode, bool IncludeMissings)
        {
            var xLayer = (ArcGISDynamicMapServiceLayer)Layer;
            Dictionary<string, int> xClientSubLayers = new Dictionary<string, int>();

            if (xLayer.Layers != null)
            {
                foreach (var xItem in xLayer.Layers)
                {
                    //(Eventuelle) Gruppenlayer ignorieren
                    if (xItem.SubLayerIds == null || xItem.SubLayerIds.Length == 0)
                    {
                        // When two leaves share a full name, only the first ID is kept; every leaf
                        // ID must be in LayerNamesInfo or the lookup throws.
                        if (!xClientSubLayers.ContainsKey(LayerNamesInfo[xItem.ID]))
                        {
                            xClientSubLayers.Add(LayerNamesInfo[xItem.ID], xItem.ID);
                        }
                    }
                }
            }

            List<int> xResultLayerIDs = new List<int>();

            foreach (string vItem in ServiceSubLayerNames)
            {
                var xSearchResult = xClientSubLayers.FirstOrDefault(x => x.Key.Equals(vItem, StringComparison.InvariantCultureIgnoreCase));

                // When nothing matches, FirstOrDefault on the dictionary returns a pair with a
                // null key, and this check catches that case.
                if (!string.IsNullOrWhiteSpace(xSearchResult.Key))
                {
                    xResultLayerIDs.Add(xClientSubLayers[xSearchResult.Key]);
                }
                else if (IncludeMissings)
                {
                    xResultLayerIDs.Add(-1);
                }
            }

            return xResultLayerIDs.ToArray();
        }

        /// <summary>
        /// Returns the IDs to show at start, in layer-list order. A non-empty VisibleLayers array
        /// on the service layer wins over each entry's DefaultVisibility, and IDs in it that are
        /// missing from the layer list are dropped. Group layers can appear here because no entry
        /// is filtered.
        /// </summary>
        internal override int[] GetDefaultVisibleLayers()
        {
            var xLayer = (ArcGISDynamicMapServiceLayer)Layer;
            List<int> xResult = new List<int>();
            var xLayerInfos = xLayer.Layers;
            var xVisibleLayers = xLayer.VisibleLayers;

            if (xLayerInfos != null)
            {
                for (int i = 0; i < xLayerInfos.Length; i++)
                {
                    if (xVisibleLayers != null && xVisibleLayers.Length > 0)
                    {
                        //Override aus MXD, falls gesetzt
                        foreach (var vItem in xVisibleLayers)
                        {
                            if (vItem == xLayerInfos[i].ID)
                            {
                                xResult.Add(xLayerInfos[i].ID);
                                break;
                            }
                        }
                    }
                    else
                    {
                        //Sonst Voreinstellung im MapService nutzen
                        if (xLayerInfos[i].DefaultVisibility)
                        {
                            xResult.Add(xLayerInfos[i].ID);
                        }
                    }
                }
            }

            return xResult.ToArray();
        }

        internal override void InitializeTocProperties()
        {
            var xLayer = (ArcGISDynamicMapServiceLayer)Layer;

            //Copyright-Unit erstellen
            if (!string.IsNullOrWhiteSpace(xLayer.CopyrightText))
                Copyright = new CopyrightUnit(xLayer.CopyrightText);

            List<int> xVisibleSubLayers = new List<int>(GetDefaultVisibleLayers());

            var xLayerInfos = xLayer.Layers;
            if (xLayerInfos != null)
            {
                ShowSubLayers = DefaultShowSubLayers ? true : false;

                bool xVisibilityMasterLock = false;

                LayerNamesInfo = GetFullLayerNames(xLayer.Layers);

                // Keeps only leaves whose full name appears in CustomVisibleSubLayers, ignoring
                // case, and also removes IDs without a name entry, such as group layers. The loop
                // walks a copy because it removes from the list it reads.
                if (CustomVisibleSubLayers != null)
                {
                    foreach (var vItem in xVisibleSubLayers.ToArray())
                    {
                        if (LayerNamesInfo.ContainsKey(vItem))
                        {
                            string xCurrentLayerName = LayerNamesInfo[vItem];
                            if (CustomVisibleSubLayers.FirstOrDefault(x => x.Equals(xCurrentLayerName, StringComparison.InvariantCultureIgnoreCase)) == null)
                            {
                                xVisibleSubLayers.Remove(vItem);
                            }
                        }
                        else
                            xVisibleSubLayers.Remove(vItem);
                    }
                }

                LayerInfo xLayerInfo = null;
                for (int i = 0; i < xLayerInfos.Length; i++)
                {
                    xLayerInfo = xLayerInfos[i];

                    //(Eventuelle) Gruppenlayer ignorieren
                    if (xLayerInfo.SubLayerIds == null || xLayerInfo.SubLayerIds.Length == 0)
                    {
                        // A MinScale of 0 is stored as positive infinity, so scale comparisons
                        // treat it as having no bound on that side.
                        double xMinScale = xLayerInfo.MinScale == 0 ? double.PositiveInfinity : xLayerInfo.MinScale;
                        SubLayer xSubLayer = new SubLayer(xLayerInfo.ID, LayerNamesInfo[xLayerInfo.ID], xLayerInfo.Name, xLayerInfo.MaxScale, xMinScale);
                        SubLayers.Add(xSubLayer);

                        //Eventuelle Masterlock für Gesamt-Layersichtbarkeit setzen
                        if (xLayerInfos.Length == 1)
                        {
                            // With a single entry in the layer list, the sublayer is always marked
                            // visible and its default visibility moves to the whole layer instead
                            // (see the Visibility assignment below).
                            xVisibilityMasterLock = xVisibleSubLayers.Contains(xLayerInfo.ID);
                            xSubLayer.IsVisible = true;
                        }
                        else
                            xSubLayer.IsVisible = xVisibleSubLayers.Contains(xLayerInfo.ID);

                        // Starts an initializer for the sublayer's own endpoint, which is Url plus
                        // "/" plus the ID, and passes the current token.
                        var xSubInit = new SubLayerInitializer(string.Format("{0}/{1}", Url, xSubLayer.ID), xLayer.Token, xSubLayer);
                        xSubInit.Initialize();
                    }
                }

                if (xLayerInfos.Length == 1)
                {
                    // Example: if the single sublayer is not in the visible list, the layer stays
                    // hidden even when DefaultVisibility is true; with several entries,
                    // DefaultVisibility alone decides.
                    Visibility = xVisibilityMasterLock && DefaultVisibility;
                }
                else
                    Visibility = DefaultVisibility;

                // Writes the computed leaf IDs back to the service layer and refreshes it.
                xLayer.VisibleLayers = xVisibleSubLayers.ToArray();
                xLayer.Refresh();
            }

            SetFilterDriverVisibility();

            // The legend arrives through a callback. The error callback does nothing, so a failed
            // query adds no legend units.
            xLayer.QueryLegendInfos(xLegend =>
            {
                InitializeLegendProperties(xLegend);
            }, ex =>
            {
            });

            PostInitTocProperties();
        }

        /// <summary>
        /// Top-level legend items get sublayer ID -1 and an empty name. Nested layer entries are
        /// then resolved recursively, and the legend visibility is reapplied.
        /// </summary>
        private void InitializeLegendProperties(LayerLegendInfo pInfo)
        {
            if (pInfo != null)
            {
                if (pInfo.LegendItemInfos != null)
                {
                    ResolveLegendItemInfos(-1, string.Empty, pInfo.LegendItemInfos);
                }

                foreach (var vItemLegendInfo in pInfo.LayerLegendInfos)
                {
                    ResolveLayerLegendInfo(vItemLegendInfo);
                }

                RefreshLegend(true);
            }
        }

        /// <summary>
        /// Walks the legend tree depth first and adds one legend unit for every level that has its
        /// own items.
        /// </summary>
        private void ResolveLayerLegendInfo(LayerLegendInfo LayerLegendInfo)
        {
            //Eigene Layerproperties auflösen
            if (LayerLegendInfo.LegendItemInfos != null)
                ResolveLegendItemInfos(LayerLegendInfo.SubLayerID, LayerLegendInfo.LayerName, LayerLegendInfo.LegendItemInfos);

            //Falls sublayers vorhanden sind, diese ebenfalls auflösen.
            if (LayerLegendInfo.LayerLegendInfos != null)
            {
                foreach (var vItemLegendInfo in LayerLegendInfo.LayerLegendInfos)
                {
                    ResolveLayerLegendInfo(vItemLegendInfo);
                }
            }
        }

        /// <summary>
        /// Builds one legend unit per call. With several items, the unit carries the layer name and
        /// each category keeps its own label. With a single item, the unit has no name and the
        /// category takes the layer name. Example: Roads with items Highway and Street gives a unit
        /// named Roads holding those two labels, while Parks with one item gives a category
        /// labelled Parks. An image that is not a BitmapImage becomes a null ImgSource.
        /// </summary>
        private void ResolveLegendItemInfos(int SubLayerID, string Name, IEnumerable<LegendItemInfo> LegendItemInfos)
        {
            if (LegendItemInfos != null)
            {
                var xNewSubLegend = new SubLayerLegendUnit();
                xNewSubLegend.SubLayerID = SubLayerID;

                bool xShowLabel = true;

                //Falls mehr als ein LegendInfo-Item vorhanden ist, sollen auch einzelne Labels angezeigt werden, daher Name direkt vergeben
                if (LegendItemInfos.Count() > 1)
                {
                    xNewSubLegend.Name = Name;
                    xShowLabel = false;
                }

                foreach (var vLegend in LegendItemInfos)
                {
                    //Namen des SubLegend auf das LectionItem vererben, falls nur ein Item enthalten ist.
                    xNewSubLegend.LegendCategories.Add(new LegendCategory() { ImgSource = vLegend.ImageSource as System.Windows.Media.Imaging.BitmapImage, Label = xShowLabel ? Name : vLegend.Label });
                }

                LegendDef.SubLayerLegends.Add(xNewSubLegend);
            }
        }

        /// <summary>
        /// Starts from the currently visible IDs and applies each entry: true adds the ID once and
        /// false removes it. IDs that are not mentioned keep their state.
        /// </summary>
        public override void SetLayersVisibility(Dictionary<int, bool> Layers)
        {
            var xLayer = ((ArcGISDynamicMapServiceLayer)Layer);
            List<int> xVisibleSubLayers = new List<int>(GetActualVisibleLayers());

            foreach (var vSubLayer in Layers)
            {
                if (vSubLayer.Value)
                {
                    if (!xVisibleSubLayers.Contains(vSubLayer.Key))
                        xVisibleSubLayers.Add(vSubLayer.Key);
                }
                else
                {
                    if (xVisibleSubLayers.Contains(vSubLayer.Key))
                        xVisibleSubLayers.Remove(vSubLayer.Key);
                }
            }

            xLayer.VisibleLayers = xVisibleSubLayers.ToArray();
        }

        /// <summary>
        /// Builds group-prefixed leaf names in one pass, so a group must come before its sublayers
        /// in the array or they lose the prefix. Example: group A holds group B, which holds leaf
        /// C, so C becomes [AB]C, while an ungrouped leaf D stays D. A sublayer ID listed under two
        /// groups makes Add throw.
        /// </summary>
        private Dictionary<int, string> GetFullLayerNames(LayerInfo[] Layers)
        {
            Dictionary<int, string> xResult = new Dictionary<int, string>();
            Dictionary<int, string> xParents = new Dictionary<int, string>();

            string xParent;
            foreach (var vItem in Layers)
            {
                xParent = xParents.ContainsKey(vItem.ID) ? xParents[vItem.ID] : "";

                //GroupLayer
                if (vItem.SubLayerIds != null && vItem.SubLayerIds.Length > 0)
                {
                    foreach (var vItemID in vItem.SubLayerIds)
                    {
                        xParents.Add(vItemID, string.Format("{0}{1}", xParent, vItem.Name));
                    }
                }
                else
                {
                    string xParentDevider = string.IsNullOrEmpty(xParent) ? "" : string.Format("[{0}]", xParent);
                    xResult.Add(vItem.ID, string.Format("{0}{1}", xParentDevider, vItem.Name));
                }
            }

            return xResult;
        }

        /// <summary>
        /// Switches between the shared default proxy URL and none; GetUseProxyURL reports true
        /// whenever any proxy URL is set.
        /// </summary>
        public override void SetUseProxyURL(bool UseProxyUrl)
        {
            ((ArcGISDynamicMapServiceLayer)Layer).ProxyURL = UseProxyUrl ? UriProxyHandler.DefaultProxyUrl : null;
        }

        protected override bool GetUseProxyURL()
        {
            if (((ArcGISDynamicMapServiceLayer)Layer).ProxyURL != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// After the base applies the filter, the legend is re-evaluated so that only filtered
        /// sublayers keep visible legend units.
        /// </summary>
        protected override void FilterApply()
        {
            base.FilterApply();
            RefreshLegend(true);
        }

        /// <summary>
        /// While a filter is applied, only units of filtered sublayers stay shown, and all others,
        /// including the -1 top-level unit, are suppressed. Without a filter, every unit is shown.
        /// The collection is then replaced by a new instance holding the same units. A false
        /// argument changes nothing.
        /// </summary>
        private void RefreshLegend(bool ForceRefresh)
        {
            if (ForceRefresh)
            {
                if (FilterApplied)
                {
                    var xLegendToRefresh = SubLayers.Where(x => x.IsFiltered).Select(x => x.ID).ToList();

                    foreach (var vItem in LegendDef.SubLayerLegends)
                    {
                        vItem.SuppressVisibility = xLegendToRefresh.Contains(vItem.SubLayerID) ? false : true;
                    }
                }
                else
                {
                    foreach (var vItem in LegendDef.SubLayerLegends)
                    {
                        vItem.SuppressVisibility = false;
                    }
                }

                LegendDef.SubLayerLegends = new System.Collections.ObjectModel.ObservableCollection<SubLayerLegendUnit>(LegendDef.SubLayerLegends);
            }
        }
    }
}
