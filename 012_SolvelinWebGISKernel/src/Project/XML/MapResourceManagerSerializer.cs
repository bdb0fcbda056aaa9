/*
 * Writes the map resource groups of a MapResourceManager to XML for MapResourceManagerLoader to
 * read back. The EnumResource built in Serialize supplies both the resource-definition element and
 * the XID written for each resource, so it must exist before any group is written. Every group not
 * excluded from the project becomes a MapResourceGroup element listing its resources with name,
 * visibility, opacity, master flag and, for structured resources, their visible and filtered layer
 * IDs.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

//<---- after change update MapResourceManagerLoader.cs ------------------
//<---- and PublishedProjectDefinitionSerializer to get access
//<---- to additional values if online version.
using Solvelin.WebGIS.Kernel.MapResources;
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;
using Solvelin.WebGIS.Kernel.Project.Extensions;
//------------------------------------------------>

namespace Solvelin.WebGIS.Kernel.Project.XML
{
    public class MapResourceManagerSerializer
    {
        private const string Version = "1";

        //<---- after change update MapResourceManagerLoader.cs -----------------
        //<---- and PublishedProjectDefinitionSerializer to get access
        //<---- to additional values if online version.
        private EnumResource XEnum;

        internal XElement Serialize(MapResourceManager MapResourceManager)
        {
            // XEnum is replaced on each call, and ToXElement relies on it for every FindResourceID
            // lookup.
            XEnum = new EnumResource(MapResourceManager);
            return ToXElement(MapResourceManager);
        }

        private XElement ToXElement(MapResourceManager MapResourceManager)
        {
            XElement xMapResourceManager = new XElement("MapResourceManager");
            xMapResourceManager.Add(new XAttribute("Version", Version));

            // The enumeration element precedes the groups, which matches the order in which the
            // loader reads definitions and then groups.
            xMapResourceManager.Add(XEnum.ToXElement());

            XElement xMapResourceGroups = new XElement("MapResourceGroups");
            xMapResourceManager.Add(xMapResourceGroups);

            foreach (MapResourceGroup resGroup in MapResourceManager.MapResourceGroups)
            {
                if (!resGroup.ExcludeFromProject)
                {
                    xMapResourceGroups.Add(ToXElement(resGroup));
                }
            }

            return xMapResourceManager;
        }

        private XElement ToXElement(MapResourceGroup MapResourceGroup)
        {
            XElement xMapResourceGroup = new XElement("MapResourceGroup");
            xMapResourceGroup.Add(new XAttribute("Name", MapResourceGroup.GroupName));

            foreach (MapResourceProxy MapResourceProxy in MapResourceGroup.MapResources)
            {
                // Each proxy's TargetObject is written, so the entry describes the wrapped
                // resource itself.
                xMapResourceGroup.Add(ToXElement(MapResourceProxy.TargetObject));
            }

            return xMapResourceGroup;
        }

        private XElement ToXElement(BasicMapResource MapResource)
        {
            XElement xMapResource = new XElement("MapResource");
            xMapResource.Add(new XAttribute("XID", XEnum.FindResourceID(MapResource)));
            xMapResource.Add(new XAttribute("Name", MapResource.Name));
            xMapResource.Add(new XAttribute("Visibility", MapResource.Visibility));
            xMapResource.Add(new XAttribute("Opacity", MapResource.Opacity));

            // Master is written only when true, because the loader treats the attribute's mere
            // presence as the master flag.
            if (MapResource.IsMaster)
            {
                xMapResource.Add(new XAttribute("Master", MapResource.IsMaster));
            }

            if (MapResource is IStructuredMapResource)
            {
                AppendLayers(xMapResource, (IStructuredMapResource)MapResource);
            }

            return xMapResource;
        }

        private void AppendLayers(XElement Element, IStructuredMapResource MapResource)
        {
            // HasDefaultVisibleLayers forces a VisibleLayers element even with a null or empty
            // list; the resulting empty element is what the loader turns back into the
            // default-layers flag.
            if ((MapResource.VisibleLayers != null && MapResource.VisibleLayers.Count > 0) || MapResource.HasDefaultVisibleLayers)
            {
                XElement xVisibleLayers = new XElement("VisibleLayers");
                AppendSubLayers(xVisibleLayers, MapResource.VisibleLayers);

                Element.Add(xVisibleLayers);
            }

            if (MapResource.FilteredLayers != null && MapResource.FilteredLayers.Count > 0)
            {
                XElement xFilterLayers = new XElement("FilteredLayers");
                AppendSubLayers(xFilterLayers, MapResource.FilteredLayers);

                Element.Add(xFilterLayers);
            }
        }

        private void AppendSubLayers(XElement Element, IList<string> Layers)
        {
            // This guard covers the HasDefaultVisibleLayers case above, where VisibleLayers can be
            // null.
            if (Layers == null)
            {
                return;
            }

            foreach (string layer in Layers)
            {
                XElement XSL = new XElement("Layer");
                XSL.Add(new XAttribute("ID", layer));

                Element.Add(XSL);
            }
        }
    }
    //-->
}
