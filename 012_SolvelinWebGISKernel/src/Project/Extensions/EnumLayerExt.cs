using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Solvelin.WebGIS.Kernel.Map.Layers;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.Project.Definitions;

namespace Solvelin.WebGIS.Kernel.Project.Extensions {
    internal static class EnumLayerExt {
        /// <summary>
        /// Proxies of any other type are skipped and leave nothing in the output; the written
        /// children keep the Content order.
        /// </summary>
        internal static XElement ToXElement(this EnumLayer EnumLayer) {
            List<EnumLayer.XLayerInfo> lContent = EnumLayer.Content;
            XElement lRoot = new XElement("XMapLayers");
            foreach (EnumLayer.XLayerInfo lLayerInfo in lContent) {
                if (lLayerInfo.LayerProxy is ServiceLayerProxy) {
                    lRoot.Add(ToXElement((ServiceLayerProxy)lLayerInfo.LayerProxy, lLayerInfo.ID));
                }
                else if (lLayerInfo.LayerProxy is ShapefileLayerProxy) {
                    lRoot.Add(ToXElement((ShapefileLayerProxy)lLayerInfo.LayerProxy, lLayerInfo.ID));
                }
                else if (lLayerInfo.LayerProxy is ImageLayerProxy) {
                    lRoot.Add(ToXElement((ImageLayerProxy)lLayerInfo.LayerProxy, lLayerInfo.ID));
                }
            }
            return lRoot;
        }

        internal static XElement ToXElement(ImageLayerProxy cLayerProxy, int cID) {
            ESRI.ArcGIS.Client.Layer lLayer = cLayerProxy.Layer;

            string lName = lLayer.GetType().ToString();
            // The element name is the text after the last dot of the full type name, e.g.
            // ESRI.ArcGIS.Client.ArcGISDynamicMapServiceLayer gives ArcGISDynamicMapServiceLayer;
            // a name with no dot gives -1 + 1 = 0 and keeps the whole name.
            XElement lResult = new XElement(lName.Substring(lName.LastIndexOf(".") + 1));

            lResult.Add(new XAttribute("XID", cID));

            string lFileName = cLayerProxy.FullFileName;

            // A blank live path falls back to the file name stored with the project definition,
            // when one exists.
            if (string.IsNullOrWhiteSpace(lFileName) && cLayerProxy.ProjectDefinedValues != null) {
                lFileName = cLayerProxy.ProjectDefinedValues.FileName;
            }

            // A name that is still blank is written as an empty string, so the FileName attribute
            // is always present and XAttribute never receives null.
            lResult.Add(new XAttribute("FileName", string.IsNullOrWhiteSpace(lFileName) ? string.Empty : lFileName));

            return lResult;
        }

        /// <summary>
        /// Produces the same shape as the image overload: a tag from the layer type, the XID, and
        /// FileName with the same fallback to the project-defined name.
        /// </summary>
        internal static XElement ToXElement(ShapefileLayerProxy cLayerProxy, int cID) {
            ESRI.ArcGIS.Client.Layer lLayer = cLayerProxy.Layer;

            string lName = lLayer.GetType().ToString();
            XElement lResult = new XElement(lName.Substring(lName.LastIndexOf(".") + 1));

            lResult.Add(new XAttribute("XID", cID));

            string lFileName = cLayerProxy.FullFileName;

            if (string.IsNullOrWhiteSpace(lFileName) && cLayerProxy.ProjectDefinedValues != null) {
                lFileName = cLayerProxy.ProjectDefinedValues.FileName;
            }

            lResult.Add(new XAttribute("FileName", string.IsNullOrWhiteSpace(lFileName) ? string.Empty : lFileName));

            return lResult;
        }

        internal static XElement ToXElement(ServiceLayerProxy cLayerProxy, int cID) {
            ESRI.ArcGIS.Client.Layer lLayer = cLayerProxy.Layer;

            string lName = lLayer.GetType().ToString();
            XElement lResult = new XElement(lName.Substring(lName.LastIndexOf(".") + 1));

            lResult.Add(new XAttribute("XID", cID));

            lResult.Add(new XAttribute("Url", cLayerProxy.Url));
            // UseProxyUrl is written only when true, so a missing attribute means false.
            if (cLayerProxy.UseProxyUrl) {
                lResult.Add(new XAttribute("UseProxyUrl", cLayerProxy.UseProxyUrl));
            }

            // Only the first matching type test runs, so a layer gets at most one set of
            // type-specific attributes, and unlisted layer types get none.
            if (lLayer is ESRI.ArcGIS.Client.ArcGISDynamicMapServiceLayer) {
                AppendAttributes(lResult, (ESRI.ArcGIS.Client.ArcGISDynamicMapServiceLayer)lLayer);
            }
            else if (lLayer is ArcGISFeatureServiceLayer) {
                AppendAttributes(lResult, (ArcGISFeatureServiceLayer)lLayer);
            }
            else if (lLayer is ESRI.ArcGIS.Client.ArcGISTiledMapServiceLayer) {
                AppendAttributes(lResult, (ESRI.ArcGIS.Client.ArcGISTiledMapServiceLayer)lLayer);
            }
            else if (lLayer is ESRI.ArcGIS.Client.ArcGISImageServiceLayer) {
                AppendAttributes(lResult, (ESRI.ArcGIS.Client.ArcGISImageServiceLayer)lLayer);
            }
            else if (lLayer is ServiceLayer.WMS.WMSMapServiceLayer) {
                AppendAttributes(lResult, (ServiceLayer.WMS.WMSMapServiceLayer)lLayer);
            }
            else if (lLayer is ServiceLayer.Mar.MarMapServiceLayer) {
                AppendAttributes(lResult, (ServiceLayer.Mar.MarMapServiceLayer)lLayer);
            }
            else if (lLayer is ServiceLayer.IMS.IMSMapServiceLayer) {
                AppendAttributes(lResult, (ServiceLayer.IMS.IMSMapServiceLayer)lLayer);
            }

            if (cLayerProxy is StructuredLayerProxy) {
                AppendSubLayers(lResult, (StructuredLayerProxy)cLayerProxy);
            }

            if (cLayerProxy.Copyright != null && cLayerProxy.Copyright.Values.Count > 0) {
                lResult.Add(CopyrightExt.ToXElement(cLayerProxy.Copyright));
            }
            if (cLayerProxy.Metadata != null) {
                lResult.Add(MetadataExt.ToXElement(cLayerProxy.Metadata));
            }

            return lResult;
        }

        /// <summary>
        /// Builds a Layers element from the proxy's sublayers and attaches it only if at least one
        /// sublayer produced output.
        /// </summary>
        private static void AppendSubLayers(XElement Element, StructuredLayerProxy Layer) {
            XElement lLayers = new XElement("Layers");
            XElement lXLayer;

            System.Collections.ObjectModel.ObservableCollection<SubLayer> lSubLayers = null;

            if (Layer.Initialized) {
                lSubLayers = Layer.SubLayers;
            }
            else {
                lSubLayers = CreateSublayerListFromMappings(Layer.CopyrightMapping, Layer.MetadataMapping);
            }

            if (lSubLayers != null) {
                foreach (SubLayer lItem in lSubLayers) {
                    lXLayer = SubLayerExt.ToXElement(lItem, false);
                    if (lXLayer != null) {
                        lLayers.Add(lXLayer);
                    }
                }
            }

            if (lLayers.Elements().Count() > 0) {
                Element.Add(lLayers);
            }
        }

        #region AppendAttributes
        private static void AppendAttributes(XElement Element, ESRI.ArcGIS.Client.ArcGISDynamicMapServiceLayer Layer) {
            Element.Add(new XAttribute("ImageFormat", Layer.ImageFormat.ToString()));
        }

        private static void AppendAttributes(XElement Element, ArcGISFeatureServiceLayer Layer) {
        }

        private static void AppendAttributes(XElement Element, ESRI.ArcGIS.Client.ArcGISTiledMapServiceLayer Layer) {
        }

        private static void AppendAttributes(XElement Element, ESRI.ArcGIS.Client.ArcGISImageServiceLayer Layer) {
        }

        private static void AppendAttributes(XElement Element, ServiceLayer.WMS.WMSMapServiceLayer Layer) {
            // A blank WMS image format is written as an empty string rather than being left out.
            Element.Add(new XAttribute("ImageFormat", string.IsNullOrWhiteSpace(Layer.ImageFormat) ? string.Empty : Layer.ImageFormat));
        }

        private static void AppendAttributes(XElement Element, ServiceLayer.Mar.MarMapServiceLayer Layer) {
            Element.Add(new XAttribute("Extended", Layer.Extended));
        }

        private static void AppendAttributes(XElement Element, ServiceLayer.IMS.IMSMapServiceLayer Layer) {
            Element.Add(new XAttribute("ServiceName", Layer.ServiceName));
            Element.Add(new XAttribute("ClientVersion", Layer.ClientVersion));
        }

        private static System.Collections.ObjectModel.ObservableCollection<SubLayer> CreateSublayerListFromMappings(Dictionary<string, XCopyright> CopyrightMapping, Dictionary<string, XMetadata> MetadataMapping)
        {
            System.Collections.ObjectModel.ObservableCollection<SubLayer> lIMSServiceLayerResourceLayers = new System.Collections.ObjectModel.ObservableCollection<SubLayer>();

            List<string> lNames = new List<string>();

            if (CopyrightMapping != null)
            {
                foreach (KeyValuePair<string, XCopyright> item in CopyrightMapping)
                {
                    lNames.Add(item.Key);
                }
            }

            if (MetadataMapping != null)
            {
                foreach (KeyValuePair<string, XMetadata> item in MetadataMapping)
                {
                    if (!lNames.Contains(item.Key))
                    {
                        lNames.Add(item.Key);
                    }
                }
            }

            foreach (string key in lNames)
            {
                SubLayer lLayer = new SubLayer(0, key, "tmp", -1, -1, null);
                if (CopyrightMapping != null && CopyrightMapping.ContainsKey(key))
                {
                    lLayer.Copyright = new General.CopyrightUnit(CopyrightMapping[key].CopyrightValues);
                }
                if (MetadataMapping != null && MetadataMapping.ContainsKey(key))
                {
                    lLayer.Metadata = new General.MetadataUnit(MetadataMapping[key].Uri);
                }

                lIMSServiceLayerResourceLayers.Add(lLayer);
            }

            return lIMSServiceLayerResourceLayers;
        }

        #endregion
    }
}
