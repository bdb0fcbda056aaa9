using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Solvelin.WebGIS.Kernel.MapResources;
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;
using Solvelin.WebGIS.Kernel.Project.Definitions;

namespace Solvelin.WebGIS.Kernel.Project.Extensions {
    internal static class EnumResourceExt {
        internal static XElement ToXElement(this EnumResource EnumResource) {
            List<XResourceInfo> lContent = EnumResource.Content;
            XElement lRoot = new XElement("XMapResources");
            // No type filter is applied here, so every resource in Content is written.
            foreach (XResourceInfo lResourceInfo in lContent) {
                lRoot.Add(ToXElement(lResourceInfo));
            }
            return lRoot;
        }

        private static XElement ToXElement(XResourceInfo ResourceInfo) {
            BasicMapResource lResource = ResourceInfo.Resource;

            string lName = (lResource).GetType().ToString();
            // The tag is the text after the last dot of the full type name, or the whole name if
            // there is no dot.
            XElement lResult = new XElement(lName.Substring(lName.LastIndexOf(".") + 1));

            lResult.Add(new XAttribute("XID", ResourceInfo.ID));

            lResult.Add(new XAttribute("Url", lResource.Url));
            if (lResource.UseProxyUrl) {
                lResult.Add(new XAttribute("UseProxyUrl", lResource.UseProxyUrl));
            }

            // The first matching test wins; resource types not listed get no extra attributes.
            if (lResource is DynamicMapServiceLayerResource) {
                AppendAttributes(lResult, (DynamicMapServiceLayerResource)lResource);
            }
            else if (lResource is WMSMapServiceLayerResource) {
                AppendAttributes(lResult, (WMSMapServiceLayerResource)lResource);
            }
            else if (lResource is MarMapServiceLayerResource) {
                AppendAttributes(lResult, (MarMapServiceLayerResource)lResource);
            }
            else if (lResource is IMSMapServiceLayerResource) {
                AppendAttributes(lResult, (IMSMapServiceLayerResource)lResource);
            }

            if (lResource is IStructuredMapResource) {
                IStructuredMapResource lLayer = (IStructuredMapResource)lResource;
                AppendSubLayers(lResult, lLayer);
            }

            if (lResource.Copyright != null && lResource.Copyright.Values.Count > 0) {
                lResult.Add(CopyrightExt.ToXElement(lResource.Copyright));
            }
            if (lResource.Metadata != null) {
                lResult.Add(MetadataExt.ToXElement(lResource.Metadata));
            }

            return lResult;
        }

        private static void AppendSubLayers(XElement Element, IStructuredMapResource Layer) {
            XElement lLayers = new XElement("Layers");
            XElement lXLayer;

            // The sublayer list always comes from the mappings and never from live sublayers, so
            // it covers only keys that some mapping contains.
            System.Collections.ObjectModel.ObservableCollection<Map.LayerProxy.SubLayer> lSubLayers = CreateSublayerListFromMappings(Layer.SubLayerNamesMapping, Layer.CopyrightMapping, Layer.MetadataMapping);

            if (lSubLayers != null) {
                foreach (Map.LayerProxy.SubLayer lItem in lSubLayers) {
                    // Names are included, so a sublayer whose only content is a non-empty name
                    // still produces a Layer element.
                    lXLayer = SubLayerExt.ToXElement(lItem, true);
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
        private static void AppendAttributes(XElement Element, DynamicMapServiceLayerResource MapResource) {
            Element.Add(new XAttribute("ImageFormat", MapResource.ImageFormat.ToString()));
        }

        private static void AppendAttributes(XElement Element, WMSMapServiceLayerResource MapResource) {
            // A null WMS format is written as png, while an empty string passes through unchanged.
            Element.Add(new XAttribute("ImageFormat", (MapResource.ImageFormat == null ? "png" : MapResource.ImageFormat)));
        }

        private static void AppendAttributes(XElement Element, MarMapServiceLayerResource MapResource) {
            Element.Add(new XAttribute("Extended", MapResource.Extended));
        }

        private static void AppendAttributes(XElement Element, IMSMapServiceLayerResource MapResource) {
            Element.Add(new XAttribute("ServiceName", MapResource.ServiceName));
            // A blank client version is written as 9.3.
            Element.Add(new XAttribute("ClientVersion", (string.IsNullOrWhiteSpace(MapResource.ClientVersion) ? "9.3" : MapResource.ClientVersion)));
        }

        private static System.Collections.ObjectModel.ObservableCollection<Map.LayerProxy.SubLayer> CreateSublayerListFromMappings(Dictionary<string, string> NamesMapping, Dictionary<string, XCopyright> CopyrightMapping, Dictionary<string, XMetadata> MetadataMapping)
        {
            System.Collections.ObjectModel.ObservableCollection<Map.LayerProxy.SubLayer> lIMSServiceLayerResourceLayers = new System.Collections.ObjectModel.ObservableCollection<Map.LayerProxy.SubLayer>();

            List<string> lNames = new List<string>();

            if (NamesMapping != null)
            {
                foreach (KeyValuePair<string, string> item in NamesMapping)
                {
                    lNames.Add(item.Key);
                }
            }
            if (CopyrightMapping != null)
            {
                foreach (KeyValuePair<string, XCopyright> item in CopyrightMapping)
                {
                    if (!lNames.Contains(item.Key))
                    {
                        lNames.Add(item.Key);
                    }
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
                Map.LayerProxy.SubLayer lLayer = new Map.LayerProxy.SubLayer(0, key, null, -1, -1, null);
                if (NamesMapping != null && NamesMapping.ContainsKey(key))
                {
                    lLayer.LayerName = NamesMapping[key];
                }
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
