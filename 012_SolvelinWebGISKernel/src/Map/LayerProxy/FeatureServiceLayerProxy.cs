/*
 * Adapts an ArcGIS feature service layer, which has no sublayers of its own, to the queryable
 * proxy hierarchy. Setup creates a single dummy SubLayer carrying the layer's fields, so queries
 * and query-prepare events follow the same sublayer path as other services, and then requests the
 * legend. A command lets the UI trigger query preparation on that dummy.
 */
using Solvelin.WebGIS.Kernel.Map.Layers;
using Solvelin.WebGIS.ServiceLayer;
using Solvelin.WPFTools.Commands;
using ESRI.ArcGIS.Client;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
    public class FeatureServiceLayerProxy : SimpleQueryableLayerProxy
    {
        public override string Url
        {
            get { return ((ArcGISFeatureServiceLayer)Layer).Url; }
        }

        public override string Token
        {
            get { return ((ArcGISFeatureServiceLayer)Layer).Token; }
            set { ((ArcGISFeatureServiceLayer)Layer).Token = value; }
        }

        /// <summary>
        /// Its string parameter selects the action; only "QueryPrepare" does anything, and other
        /// values are ignored.
        /// </summary>
        public ICommand FeatureServiceLayerProxyDefaultCommand { get; set; }

        private void FeatureServiceLayerProxyDefault(object cParam)
        {
            switch (cParam.ToString())
            {
                case "QueryPrepare":
                    this.SubLayer.QueryPrepare();
                    break;
                default:
                    break;
            }
        }

        private bool FeatureServiceLayerProxyDefaultCanExecute(object cParam)
        {
            return true;
        }

        public FeatureServiceLayerProxy(ArcGISFeatureServiceLayer cLayer)
            : base(cLayer)
        {
            FeatureServiceLayerProxyDefaultCommand = new GeneralCommand(FeatureServiceLayerProxyDefault, FeatureServiceLayerProxyDefaultCanExecute);

            LegendEnabled = true;
        }

        /// <summary>
        /// The layer's LayerInfo has to be available, because the dummy sublayer copies its fields.
        /// Legend errors are dropped by the empty error callback.
        /// </summary>
        internal override void InitializeTocProperties()
        {
            var xLayer = (ArcGISFeatureServiceLayer)Layer;

            //SubLayer-Dummy erstellen um darüber Queries abzubilden
            CreateDummySubLayer();

            xLayer.QueryLegendInfos(xLegend =>
            {
                InitializeLegendProperties(xLegend);
            }, ex =>
            {
            });
        }

        /// <summary>
        /// Uses only the top-level legend items, as one unit with sublayer ID -1 and an empty name.
        /// </summary>
        private void InitializeLegendProperties(LayerLegendInfo pInfo)
        {
            if (pInfo != null)
            {
                if (pInfo.LegendItemInfos != null)
                {
                    ResolveLegendItemInfos(-1, string.Empty, pInfo.LegendItemInfos);
                }

                RefreshLegend(true);
            }
        }

        /// <summary>
        /// With exactly one item, the category label is the passed name, which is empty when called
        /// from InitializeLegendProperties; with several items, each item keeps its own label.
        /// </summary>
        private void ResolveLegendItemInfos(int SubLayerID, string Name, IEnumerable<LegendItemInfo> LegendItemInfos)
        {
            if (LegendItemInfos != null)
            {
                var xNewSubLegend = new Solvelin.WebGIS.Kernel.Map.Legend.SubLayerLegendUnit();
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
                    xNewSubLegend.LegendCategories.Add(new Solvelin.WebGIS.Kernel.Map.Legend.LegendCategory() { ImgSource = vLegend.ImageSource, Label = xShowLabel ? Name : vLegend.Label });
                }

                LegendDef.SubLayerLegends.Add(xNewSubLegend);
            }
        }

        /// <summary>
        /// There is no filter handling here: every unit is shown, and the collection is then
        /// replaced by a new instance holding the same units.
        /// </summary>
        private void RefreshLegend(bool ForceRefresh)
        {
            if (ForceRefresh)
            {
                foreach (var vItem in LegendDef.SubLayerLegends)
                {
                    vItem.SuppressVisibility = false;
                }

                LegendDef.SubLayerLegends = new System.Collections.ObjectModel.ObservableCollection<Legend.SubLayerLegendUnit>(LegendDef.SubLayerLegends);
            }
        }

        public override void SetLayersVisibility(Dictionary<int, bool> Layers)
        {
            //Not useable, cause FeatureServices doesnt provide any subvisibility
        }

        /// <summary>
        /// The dummy gets ID 0 with both scales 0. With MaxScale 0, the scale check in Query lets
        /// spatial queries through at any non-negative map scale. Its query-prepare event is routed
        /// to the base handler.
        /// </summary>
        private void CreateDummySubLayer()
        {
            this.SubLayer = new SubLayer(0, "0", LayerName, 0, 0);
            this.SubLayer.FieldCollection = new SubLayerFieldCollection(((FeatureLayer)Layer).LayerInfo.Fields);
            this.SubLayer.OnQueryPrepare += new SubLayerEventHandler(SubLayer_OnQueryPrepare);
        }

        /// <summary>
        /// Toggles between the default proxy URL and none.
        /// </summary>
        public override void SetUseProxyURL(bool UseProxyUrl)
        {
            ((ArcGISFeatureServiceLayer)Layer).ProxyUrl = UseProxyUrl ? UriProxyHandler.DefaultProxyUrl : null;
        }

        protected override bool GetUseProxyURL()
        {
            if (((ArcGISFeatureServiceLayer)Layer).ProxyUrl != null)
                return true;
            else
                return false;
        }
    }
}
