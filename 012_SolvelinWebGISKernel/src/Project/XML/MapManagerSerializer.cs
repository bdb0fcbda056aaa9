/*
 * Builds the XML form of a map manager: a Version attribute, the layer enumeration from EnumLayer,
 * then one Map element per map that is not excluded from the project. Each map carries its extent,
 * its graphics as geometry strings and its layers, and each layer refers to its source through an
 * XID looked up in the same EnumLayer instance. Serialize must run first, because it creates that
 * enumeration in the XEnum field that every layer writer reads. For maps or layers that are not
 * yet initialized, the stored defaults and custom settings are written instead of live values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

//<---- after change update MapManagerLoader.cs --------------
//<---- and PublishedProjectDefinitionSerializer to get access
//<---- to additional values if online version.
using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.Project.Extensions;
using Solvelin.WebGIS.Kernel.GService.STGeometry;
//-------------------------------------------->

namespace Solvelin.WebGIS.Kernel.Project.XML
{
    /// <summary>
    /// Single-use state per call: XEnum is replaced on every Serialize, so one instance should not
    /// serialize two managers at the same time.
    /// </summary>
    public class MapManagerSerializer
    {
        private const string Version = "1";

        //<---- after change update MapManagerLoader.cs --------------
        //<---- and PublishedProjectDefinitionSerializer to get access
        //<---- to additional values if online version.
        private EnumLayer XEnum;

        /// <summary>
        /// Creates the EnumLayer for this manager before anything is written, since both the
        /// enumeration element and every layer XID depend on it.
        /// </summary>
        internal XElement Serialize(MapManager MapManager)
        {
            XEnum = new EnumLayer(MapManager);
            return ToXElement(MapManager);
        }

        private XElement ToXElement(MapManager MapManager)
        {
            XElement xMapManager = new XElement("MapManager");
            xMapManager.Add(new XAttribute("Version", Version));

            xMapManager.Add(XEnum.ToXElement());

            XElement xMaps = new XElement("Maps");
            xMapManager.Add(xMaps);

            foreach (MapDefinition map in MapManager.Maps)
            {
                // Maps flagged ExcludeFromProject leave no element at all, so their layers are not
                // written either.
                if (!map.ExcludeFromProject)
                {
                    xMaps.Add(ToXElement(map));
                }
            }

            return xMapManager;
        }

        private XElement ToXElement(MapDefinition MapDefinition)
        {
            XElement xMap = new XElement("Map");
            xMap.Add(new XAttribute("ID", MapDefinition.MapID));
            xMap.Add(new XAttribute("Name", MapDefinition.MapName));
            // Active is written as the XML boolean text "true" or "false"; AppendExtent uses the
            // same flag to choose between the live and the custom extent.
            xMap.Add(new XAttribute("Active", MapDefinition.IsActive));

            AppendExtent(xMap, MapDefinition);
            AppendGraphics(xMap, MapDefinition);
            AppendLayers(xMap, MapDefinition);

            return xMap;
        }

        private XElement ToXElement(ServiceLayerProxy ServiceLayerProxy)
        {
            // Initialized decides, for every value below, whether the proxy's current state or its
            // stored defaults are serialized, so an unopened layer keeps its configured startup
            // settings.
            bool initialized = ServiceLayerProxy.Initialized;

            XElement xMapLayer = new XElement("MapLayer");
            xMapLayer.Add(new XAttribute("XID", XEnum.FindLayerID(ServiceLayerProxy.Layer)));
            xMapLayer.Add(new XAttribute("Name", ServiceLayerProxy.LayerName));
            xMapLayer.Add(new XAttribute("Visibility", initialized ? ServiceLayerProxy.Visibility : ServiceLayerProxy.DefaultVisibility));
            xMapLayer.Add(new XAttribute("Opacity", ServiceLayerProxy.Opacity));

            // StructuredLayerProxy is tested before ImageServiceLayerProxy; a proxy of any other
            // service type gets only the four common attributes.
            if (ServiceLayerProxy is StructuredLayerProxy)
            {
                AppendToXElement(xMapLayer, (StructuredLayerProxy)ServiceLayerProxy, initialized);
            }
            else if (ServiceLayerProxy is ImageServiceLayerProxy)
            {
                AppendToXElement(xMapLayer, (ImageServiceLayerProxy)ServiceLayerProxy, initialized);
            }

            return xMapLayer;
        }

        private void AppendToXElement(XElement cXElement, StructuredLayerProxy cLayer, bool cUseActualValues)
        {
            // Each field uses the same rule: live values when the proxy is initialized, configured
            // defaults when it is not.
            cXElement.Add(new XAttribute("ShowSubLayers", cUseActualValues ? cLayer.ShowSubLayers : cLayer.DefaultShowSubLayers));

            //<-- SubLayerNamesMapping
            if (cUseActualValues)
            {
                // Live state derives renamed sub-layers from the sub-layer objects; otherwise the
                // stored ID-to-name dictionary is written as is, and nothing is written when that
                // dictionary is null.
                AppendSubLayerNameMapping(cXElement, cLayer.SubLayers, cLayer.FilterApplied);
            }
            else if (cLayer.SubLayerNamesMapping != null)
            {
                AppendSubLayerNameMappingIDs(cXElement, cLayer.SubLayerNamesMapping);
            }
            //-->

            //<-- VisibleLayers
            bool writeVisibleLayers = false;
            // An element is written in three cases: default visible layers are in use and no live
            // sub-layer is visible; some sub-layer is visible, live or custom; or the proxy is
            // uninitialized with a non-null custom list, even an empty one. Example:
            // uninitialized, an empty custom list and HasDefaultVisibleLayers false gives an empty
            // VisibleLayers element.
            if (cLayer.HasDefaultVisibleLayers && cLayer.VisibleSubLayers.Count == 0)
            {
                writeVisibleLayers = true;
            }
            else if (cLayer.VisibleSubLayers.Count > 0 || (cLayer.CustomVisibleSubLayers != null && cLayer.CustomVisibleSubLayers.Count > 0))
            {
                writeVisibleLayers = true;
            }
            else if (!cUseActualValues && cLayer.CustomVisibleSubLayers != null)
            {
                writeVisibleLayers = true;
            }

            if (writeVisibleLayers)
            {
                XElement xVisibleLayers = new XElement("VisibleLayers");
                // The source of the IDs is chosen independently of the branch that enabled
                // writing, so the element can end up with no Layer children.
                if (cUseActualValues)
                {
                    AppendSubLayers(xVisibleLayers, cLayer.VisibleSubLayers);
                }
                else if (cLayer.CustomVisibleSubLayers != null)
                {
                    AppendSubLayersIDs(xVisibleLayers, cLayer.CustomVisibleSubLayers);
                }

                cXElement.Add(xVisibleLayers);
            }
            //-->

            //<-- FitleredLayers
            if (cLayer.FilteredSubLayers.Count > 0 || (cLayer.CustomFilteredSubLayers != null && cLayer.CustomFilteredSubLayers.Count > 0))
            {
                // Written when either the live or the custom filter list has entries; as with
                // visible layers, the flag then picks which list supplies the IDs.
                XElement xFilterLayers = new XElement("FilteredLayers");
                if (cUseActualValues)
                {
                    AppendSubLayers(xFilterLayers, cLayer.FilteredSubLayers);
                }
                else if (cLayer.CustomFilteredSubLayers != null)
                {
                    AppendSubLayersIDs(xFilterLayers, cLayer.CustomFilteredSubLayers);
                }

                cXElement.Add(xFilterLayers);
            }
            //-->
        }

        private void AppendToXElement(XElement cXElement, ImageServiceLayerProxy cLayer, bool cUseActualValues)
        {
            // A missing rendering rule is stored as an empty RasterFunction attribute rather than
            // leaving the attribute out.
            cXElement.Add(new XAttribute("RasterFunction", cLayer.RenderingRule == null ? string.Empty : cLayer.RenderingRule.RasterFunctionName));
        }

        private XElement ToXElement(ShapefileLayerProxy cLayerProxy)
        {
            XElement xMapLayer = new XElement("MapLayer");
            xMapLayer.Add(new XAttribute("XID", XEnum.FindLayerID(cLayerProxy.Layer)));
            xMapLayer.Add(new XAttribute("Name", cLayerProxy.LayerName));
            xMapLayer.Add(new XAttribute("Visibility", cLayerProxy.Visibility));
            xMapLayer.Add(new XAttribute("Opacity", cLayerProxy.Opacity));

            // The preview's Fill gives the colour, with Stroke used only when Fill is null; the
            // chosen brush must be a SolidColorBrush, or the cast throws.
            var brush = cLayerProxy.ShapePreview.Fill == null ? cLayerProxy.ShapePreview.Stroke : cLayerProxy.ShapePreview.Fill;
            // The colour is stored as the hex string produced by ColorConverter.ToHexString.
            xMapLayer.Add(new XAttribute("Color", Solvelin.WPFTools.Colors.ColorConverter.ToHexString(((System.Windows.Media.SolidColorBrush)brush).Color)));

            return xMapLayer;
        }

        private XElement ToXElement(ImageLayerProxy cLayerProxy)
        {
            XElement xMapLayer = new XElement("MapLayer");
            xMapLayer.Add(new XAttribute("XID", XEnum.FindLayerID(cLayerProxy.Layer)));
            xMapLayer.Add(new XAttribute("Name", cLayerProxy.LayerName));
            xMapLayer.Add(new XAttribute("Visibility", cLayerProxy.Visibility));
            xMapLayer.Add(new XAttribute("Opacity", cLayerProxy.Opacity));

            return xMapLayer;
        }

        //<-- VisibleLayers
        private void AppendLayers(XElement Element, MapDefinition MapDef)
        {
            XElement xMapLayers = new XElement("MapLayers");

            // An uninitialized map has no live layer list yet, so its initial layer definitions
            // are serialized instead.
            IEnumerable<MapLayerProxy> Layers = MapDef.Map.Initialized ? MapDef.Map.Layers : MapDef.Map.InitialMapLayers;

            foreach (MapLayerProxy Layer in Layers)
            {
                // Excluded layers and proxies of any type other than the three tested below are
                // skipped without output.
                if (!Layer.ExcludeFromProject)
                {
                    if (Layer is ServiceLayerProxy)
                    {
                        ServiceLayerProxy LayerProxy = (ServiceLayerProxy)Layer;
                        xMapLayers.Add(ToXElement(LayerProxy));
                    }
                    else if (Layer is ShapefileLayerProxy)
                    {
                        ShapefileLayerProxy LayerProxy = (ShapefileLayerProxy)Layer;
                        xMapLayers.Add(ToXElement(LayerProxy));
                    }
                    else if (Layer is ImageLayerProxy)
                    {
                        ImageLayerProxy LayerProxy = (ImageLayerProxy)Layer;
                        xMapLayers.Add(ToXElement(LayerProxy));
                    }
                }
            }

            Element.Add(xMapLayers);
        }

        /// <summary>
        /// Writes one Layer element carrying the InternalID for each live sub-layer, in list order.
        /// </summary>
        private void AppendSubLayers(XElement Element, IList<SubLayer> Layers)
        {
            foreach (SubLayer SL in Layers)
            {
                XElement XSL = new XElement("Layer");
                XSL.Add(new XAttribute("ID", SL.InternalID));

                Element.Add(XSL);
            }
        }

        private void AppendSubLayersIDs(XElement Element, IList<string> Layers)
        {
            foreach (string stID in Layers)
            {
                XElement XSL = new XElement("Layer");
                XSL.Add(new XAttribute("ID", stID));

                Element.Add(XSL);
            }
        }

        //<-- NameMapping
        private void AppendSubLayerNameMapping(XElement Element, IList<SubLayer> Layers, bool FilterApplied)
        {
            XElement xNameMapping = new XElement("LayerNameMapping");

            foreach (SubLayer SL in Layers)
            {
                // When a filter is applied, only filtered sub-layers can appear in the mapping;
                // unfiltered ones are skipped even if renamed.
                if (FilterApplied && !SL.IsFiltered)
                {
                    continue;
                }

                // Only renamed sub-layers are recorded. Example: OrigName "Roads" with LayerName
                // "Streets" writes ID plus Name "Streets", while an unchanged name writes nothing.
                if (SL.LayerName != SL.OrigName)
                {
                    XElement XSL = new XElement("Layer");
                    XSL.Add(new XAttribute("ID", SL.InternalID));
                    XSL.Add(new XAttribute("Name", SL.LayerName));

                    xNameMapping.Add(XSL);
                }
            }

            // The LayerNameMapping element is attached only when it received at least one entry,
            // so maps without renames stay free of empty mappings.
            int iCount = xNameMapping.Elements().Count();
            if (iCount > 0)
            {
                Element.Add(xNameMapping);
            }
        }

        /// <summary>
        /// Writes every dictionary entry as a Layer element with Key as ID and Value as Name, in
        /// dictionary enumeration order.
        /// </summary>
        private void AppendSubLayerNameMappingIDs(XElement Element, IDictionary<string, string> Layers)
        {
            XElement xNameMapping = new XElement("LayerNameMapping");

            foreach (var XSL in Layers)
            {
                XElement Layer = new XElement("Layer");
                Layer.Add(new XAttribute("ID", XSL.Key));
                Layer.Add(new XAttribute("Name", XSL.Value));

                xNameMapping.Add(Layer);
            }

            int iCount = xNameMapping.Elements().Count();
            if (iCount > 0)
            {
                Element.Add(xNameMapping);
            }
        }
        //-->
        //-->

        //<-- Extent
        private void AppendExtent(XElement Element, MapDefinition MapDef)
        {
            // The active map stores the extent currently shown on the map control; inactive maps
            // store their CustomExtent.
            var Extent = MapDef.IsActive ? MapDef.Map.Map.Extent : MapDef.Map.CustomExtent;

            XElement xExtent = new XElement("Extent");
            xExtent.Add(new XAttribute("XMin", Extent.XMin));
            xExtent.Add(new XAttribute("YMin", Extent.YMin));
            xExtent.Add(new XAttribute("XMax", Extent.XMax));
            xExtent.Add(new XAttribute("YMax", Extent.YMax));

            Element.Add(xExtent);
        }
        //-->

        //<-- Graphics
        private void AppendGraphics(XElement Element, MapDefinition MapDef)
        {
            // The Graphics element is added even when the map has no graphics, so every Map
            // element contains one.
            XElement xGraphics = new XElement("Graphics");
            Element.Add(xGraphics);

            foreach (ESRI.ArcGIS.Client.Graphic gr in MapDef.Map.MapGraphics)
            {
                XElement xGraphic = new XElement("Graphic");
                xGraphics.Add(xGraphic);

                // Each graphic keeps only its geometry, converted by STGeometryParser; symbols and
                // attributes of the graphic are not written.
                xGraphic.Add(new XAttribute("Geometry", STGeometryParser.CreateSTGeometry(gr.Geometry)));
            }
        }
    }
    //-->
}
