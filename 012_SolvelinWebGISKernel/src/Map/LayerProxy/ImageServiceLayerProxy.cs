/*
 * Wraps an Esri image service layer as one table-of-contents entry whose raster function can be
 * chosen by the user or by saved project settings. InitializeTocProperties fixes the image format,
 * creates one placeholder sub-layer that carries the service fields, and builds a sorted,
 * de-duplicated RasterFunctions list. RasterFunctions must exist before RenderingRule is set,
 * because the setter updates the IsSelected flags in that list. The command, the project settings
 * and any direct assignment all go through the RenderingRule setter, which writes the rule to the
 * layer and marks the matching function.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Client;

using Solvelin.WebGIS.ServiceLayer.IMS;
using Solvelin.WebGIS.Kernel.General;

using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Tasks;
using Newtonsoft.Json;
using System.Windows;
using Solvelin.WebGIS.ServiceLayer;
using System.Windows.Input;
using Solvelin.WPFTools.Commands;
using Solvelin.WebGIS.Kernel.Map.LayerProxy.Supp;

namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
    public class ImageServiceLayerProxy : SimpleQueryableLayerProxy
    {
        public override string Url { get { return ((ArcGISImageServiceLayer)this.Layer).Url; } }

        public ImageServiceLayerProjectSettings ProjectDefinedValues { get; set; }

        public override String Token
        {
            get { return ((ArcGISImageServiceLayer)this.Layer).Token; }
            set { ((ArcGISImageServiceLayer)this.Layer).Token = value; }
        }

        public List<RasterFunctionDef> RasterFunctions { get; set; }

        public String ImageFormat { get; set; }

        public RenderingRule RenderingRule
        {
            get { return ((ArcGISImageServiceLayer)this.Layer).RenderingRule; }
            set
            {
                ((ArcGISImageServiceLayer)this.Layer).RenderingRule = value;
                // This leaves at most one RasterFunctions entry selected, the one matching the new
                // rule. Visibility is cycled off and on only when it was on, so a hidden layer
                // stays hidden.
                this.RefreshSelectedRasterFunc();
                if (Visibility)
                {
                    Visibility = false;
                    Visibility = true;
                }
            }
        }

        public ICommand ImageServiceLayerProxyRasterFuncCommand { get; set; }
        /// <summary>
        /// Command target: the parameter must be a RasterFunctionDef, and its name becomes a new
        /// rendering rule.
        /// </summary>
        private void ImageServiceLayerProxyRasterFunc(object cParam)
        {
            var pRasterDef = (RasterFunctionDef)cParam;
            RenderingRule = new RenderingRule() { RasterFunctionName = pRasterDef.Name };
        }
        private Boolean ImageServiceLayerProxyRasterFuncCanExecute(object cParam)
        {
            return true;
        }

        public ImageServiceLayerProxy(ArcGISImageServiceLayer cLayer)
            : base((ArcGISImageServiceLayer)cLayer)
        {
            ImageServiceLayerProxyRasterFuncCommand = new GeneralCommand(ImageServiceLayerProxyRasterFunc, ImageServiceLayerProxyRasterFuncCanExecute);
        }

        internal override void InitializeTocProperties()
        {

            var pLayer = (ArcGISImageServiceLayer)this.Layer;
            pLayer.ImageFormat = ArcGISImageServiceLayer.ImageServiceImageFormat.jpgpng;

            this.ImageFormat = pLayer.ImageFormat.ToString();

            this.CreateDummySubLayer();

            if (!String.IsNullOrWhiteSpace(pLayer.CopyrightText))
            {
                this.Copyright = new CopyrightUnit(pLayer.CopyrightText);
            }



            // Names are sorted and then de-duplicated; each name takes the description of the
            // first info that carries it.
            var pRasterFuncNames = pLayer.RasterFunctionInfos.Select(x => x.Name).OrderBy(x => x).Distinct().ToList();

            this.RasterFunctions = new List<RasterFunctionDef>();
            pRasterFuncNames.ForEach(x =>
                {
                    var pMatchingRasterFunctionInfo = pLayer.RasterFunctionInfos.First(y => y.Name == x);
                    this.RasterFunctions.Add(new RasterFunctionDef(pMatchingRasterFunctionInfo.Name,
                        pMatchingRasterFunctionInfo.Description));
                });


            // A saved raster function is applied only if its name matches an available one
            // exactly, including case. Otherwise the layer keeps its current rule.
            if ((this.ProjectDefinedValues != null) && (this.ProjectDefinedValues.RasterFunction != null))
            {
                var pSelRasterFunc = this.RasterFunctions.FirstOrDefault(x => x.Name.Equals(this.ProjectDefinedValues.RasterFunction));

                if (pSelRasterFunc != null)
                {
                    this.RenderingRule = new RenderingRule() { RasterFunctionName = pSelRasterFunc.Name };
                }
            }

            // Runs again so the selection flags reflect the layer's rule even when no saved
            // function was applied.
            this.RefreshSelectedRasterFunc();
        }

        /// <summary>
        /// Requests are ignored; this layer has no separately switchable sub-layers.
        /// </summary>
        public override void SetLayersVisibility(Dictionary<int, bool> Layers) { }

        private void RefreshSelectedRasterFunc()
        {
            this.RasterFunctions.Where(x => x.IsSelected).ToList().ForEach(x => x.IsSelected = false);

            if (this.RenderingRule != null)
            {
                var pSelection = this.RasterFunctions.FirstOrDefault(x => x.Name == this.RenderingRule.RasterFunctionName);
                if (pSelection != null) pSelection.IsSelected = true;
            }
        }

        /// <summary>
        /// The placeholder sub-layer uses ID 0, internal ID "0", the layer name and zero scale
        /// limits. It carries the service's fields and hooks the inherited query-preparation
        /// handler.
        /// </summary>
        private void CreateDummySubLayer()
        {
            SubLayer = new SubLayer(0, "0", LayerName, 0.0, 0.0, null);
            SubLayer.FieldCollection = new SubLayerFieldCollection(((ArcGISImageServiceLayer)this.Layer).Fields);
            SubLayer.OnQueryPrepare += SubLayer_OnQueryPrepare;
        }

        public override void SetUseProxyURL(bool UseProxyUrl)
        {
            ((ArcGISImageServiceLayer)this.Layer).ProxyURL = (UseProxyUrl ? UriProxyHandler.DefaultProxyUrl : null);
        }

        protected override Boolean GetUseProxyURL()
        {
            // Proxy use is reported purely by whether ProxyURL is set.
            if (((ArcGISImageServiceLayer)this.Layer).ProxyURL != null)
                return true;
            return false;
        }
    }
}
