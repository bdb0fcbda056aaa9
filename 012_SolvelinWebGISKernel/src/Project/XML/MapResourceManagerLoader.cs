using System;
using System.Collections.Generic;
using System.Xml.Linq;

//<---- after change update MapResourceManagerSerializer.cs --------------
//<---- and PublishedProjectDefinitionSerializer to get access
//<---- to additional values if online version. 
using Solvelin.WebGIS.Kernel.MapResources;
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;
using Solvelin.WebGIS.Kernel.Project.Definitions;
using Solvelin.WebGIS.Kernel.Project.Extensions;
//-------------------------------------------->

namespace Solvelin.WebGIS.Kernel.Project.XML
{
    /// <summary>
    /// A loader is bound to one manager, and the groups it reads are added to that manager.
    /// </summary>
    internal class MapResourceManagerLoader
    {
        private MapResourceManager _Manager;
        /// <summary>
        /// Shared between AddXResource and CreateResourceGroup; entries persist on the instance, so
        /// a second Load on the same loader also sees definitions from the first.
        /// </summary>
        private Dictionary<int, XElement> _Content = new Dictionary<int, XElement>();

        public MapResourceManagerLoader(MapResourceManager Manager)
        {
            _Manager = Manager;
        }

        internal void Load(XElement Source)
        {
            double Version = XMLParser.ParseDouble(Source.Attribute("Version").Value);

            //<-- XMapResources
            XElement xMapResources = Source.Element("XMapResources");
            // Definitions have to be indexed before groups are read; a group entry read earlier
            // would find no XID and be dropped.
            if (xMapResources != null)
            {
                foreach (XElement XMapResource in xMapResources.Elements())
                {
                    AddXResource(XMapResource);
                }
            }
            //-->

            //<-- MapResourceGroups
            XElement xMapResourceGroup = Source.Element("MapResourceGroups");
            if (xMapResourceGroup != null)
            {
                foreach (XElement XMapResourceGroup in xMapResourceGroup.Elements())
                {
                    CreateResourceGroup(XMapResourceGroup);
                }
            }
            //-->
        }

        //<-- MapResourceGroups
        private void CreateResourceGroup(XElement XResourceGroup)
        {
            // The group is added to the manager before its resources are created, so it exists
            // even if none of its entries resolve.
            MapResourceGroup resGroup = new MapResourceGroup();
            resGroup.GroupName = XResourceGroup.Attribute("Name").Value;
            _Manager.AddGroup(resGroup);

            int XID = 0;

            foreach (XElement XMapResource in XResourceGroup.Elements("MapResource"))
            {
                // An XID that does not parse becomes 0, and AddXResource never stores 0, so such
                // entries are skipped below.
                int.TryParse(XMapResource.Attribute("XID").Value, out XID);

                if (_Content.ContainsKey(XID))
                {
                    // A fresh resource is built from the definition for every entry, so two
                    // entries with the same XID yield two independent objects.
                    BasicMapResource MapResource = CreateMapResource(_Content[XID]);
                    MapResource.Name = XMapResource.Attribute("Name").Value;
                    // Only the exact text "true" counts as visible; the serializer writes booleans
                    // in this lowercase form.
                    MapResource.Visibility = XMapResource.Attribute("Visibility").Value == "true" ? true : false;
                    MapResource.Opacity = XMLParser.ParseDouble(XMapResource.Attribute("Opacity").Value);

                    //<-- Master
                    XAttribute xIsMaster = XMapResource.Attribute("Master");
                    // Presence alone marks the master, whatever the attribute value; the
                    // serializer writes the attribute only for masters.
                    if (xIsMaster != null)
                    {
                        MapResource.IsMaster = true;
                    }
                    //->

                    //<-- Layers if StructuredMapResource
                    if (MapResource is IStructuredMapResource)
                    {
                        IStructuredMapResource smr = (IStructuredMapResource)MapResource;

                        smr.VisibleLayers = XMLParser.CreateLayerList(XMapResource, "VisibleLayers");

                        // An empty but non-null list marks the resource as using its default
                        // visible layers, matching the empty VisibleLayers element the serializer
                        // writes for that case.
                        if (smr.VisibleLayers != null && smr.VisibleLayers.Count == 0)
                        {
                            smr.HasDefaultVisibleLayers = true;
                        }

                        smr.FilteredLayers = XMLParser.CreateLayerList(XMapResource, "FilteredLayers");
                    }
                    //-->

                    resGroup.AddResource(new MapResourceProxy(MapResource));
                }
            }
        }
        //-->

        //<-- XMapResources
        private void AddXResource(XElement XMapResource)
        {
            int iID = 0;
            int.TryParse(XMapResource.Attribute("XID").Value, out iID);

            // Only positive XIDs are stored, and for a duplicate XID the first definition wins.
            // Example: XIDs "3", "3", "abc" store one entry for 3 and ignore the rest.
            if (iID > 0)
            {
                if (!_Content.ContainsKey(iID))
                {
                    _Content.Add(iID, XMapResource);
                }
            }
        }

        private BasicMapResource CreateMapResource(XElement XMapResource)
        {
            string name = XMapResource.Name.ToString();
            BasicMapResource MapResource = null;

            // The element name selects the concrete resource type; an unrecognised name leaves
            // MapResource null and skips all the shared settings below.
            switch (name)
            {
                case "DynamicMapServiceLayerResource":
                    MapResource = new DynamicMapServiceLayerResource() { ImageFormat = XMLParser.ParseImageFormat(XMapResource.Attribute("ImageFormat").Value) };
                    break;
                case "FeatureServiceLayerResource":
                    MapResource = new FeatureServiceLayerResource();
                    break;
                case "TiledMapServiceLayerResource":
                    MapResource = new TiledMapServiceLayerResource();
                    break;
                case "IMSMapServiceLayerResource":
                    MapResource = new IMSMapServiceLayerResource() { ServiceName = XMapResource.Attribute("ServiceName").Value, ClientVersion = XMapResource.Attribute("ClientVersion").Value };
                    break;
                case "WMSMapServiceLayerResource":
                    WMSMapServiceLayerResource wmsMSLR = new WMSMapServiceLayerResource();

                    // A missing ImageFormat defaults to "image/png".
                    if (XMapResource.Attribute("ImageFormat") == null)
                    {
                        //<-- WMS old version can not have a ImageFormat definition
                        wmsMSLR.ImageFormat = "image/png";
                    }
                    else
                    {
                        wmsMSLR.ImageFormat = XMapResource.Attribute("ImageFormat").Value;
                    }

                    MapResource = wmsMSLR;
                    break;
                case "MarMapServiceLayerResource":
                    MarMapServiceLayerResource marMSLR = new MarMapServiceLayerResource();

                    XAttribute xAttr_Extended = XMapResource.Attribute("Extended");
                    // A missing Extended attribute means false; a present one must parse as a
                    // boolean, otherwise bool.Parse throws.
                    if (xAttr_Extended == null)
                    {
                        marMSLR.Extended = false;
                    }
                    else
                    {
                        marMSLR.Extended = bool.Parse(xAttr_Extended.Value);
                    }

                    MapResource = marMSLR;
                    break;
            }

            if (MapResource != null)
            {
                int XID = 0;

                int.TryParse(XMapResource.Attribute("XID").Value, out XID);
                MapResource.Url = XMapResource.Attribute("Url").Value;

                XAttribute xUseProxyUrl = XMapResource.Attribute("UseProxyUrl");

                // An explicit UseProxyUrl attribute always wins; without it, IMS and WMS resources
                // are forced to use the proxy and other types keep their own default.
                if (xUseProxyUrl != null)
                {
                    MapResource.UseProxyUrl = xUseProxyUrl.Value == "true" ? true : false;
                }
                else if (MapResource is IMSMapServiceLayerResource || MapResource is WMSMapServiceLayerResource)
                {
                    //<-- IMSMapServiceLayerResource and WMSMapServiceLayerResource need a Proxy
                    MapResource.UseProxyUrl = true;
                }

                MapResource.Copyright = XMLParser.CreateCopyright(XMapResource);

                MapResource.Metadata = XMLParser.CreateMetadata(XMapResource);

                //Process SubLayers
                if (MapResource is IStructuredMapResource)
                {
                    IStructuredMapResource smr = (IStructuredMapResource)MapResource;

                    Dictionary<string, string> subLayerNameMapping;
                    Dictionary<string, XCopyright> copyrightMapping;
                    Dictionary<string, XMetadata> metadataMapping;

                    // The Layers element supplies three per-sub-layer dictionaries in one pass.
                    XMLParser.ParseSublayerMappings(XMapResource.Element("Layers"), out subLayerNameMapping, out copyrightMapping, out metadataMapping);

                    // A mapping is assigned only when it has entries, so an empty result leaves
                    // the resource's existing value untouched.
                    if (subLayerNameMapping.Count > 0)
                    {
                        smr.SubLayerNamesMapping = subLayerNameMapping;
                    }

                    if (copyrightMapping.Count > 0)
                    {
                        smr.CopyrightMapping = copyrightMapping;
                    }

                    if (metadataMapping.Count > 0)
                    {
                        smr.MetadataMapping = metadataMapping;
                    }
                }
            }

            return MapResource;
        }
    }
}
