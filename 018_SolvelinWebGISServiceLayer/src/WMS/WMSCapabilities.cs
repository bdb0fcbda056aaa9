using System;
using System.Linq;
using System.Xml.Linq;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.ServiceLayer.WMS
{
    /// <summary>
    /// Reads a WMS GetCapabilities document (1.1.1 or 1.3.0, element and attribute names matched
    /// without namespace and, for attributes, without case).
    /// </summary>
    public static class WMSCapabilities
    {
        public static string ParseVersion(XDocument Doc)
        {
            var attr = XmlSupport.FindAttribute(Doc.Root, "version");
            return attr == null ? null : attr.Value;
        }

        /// <summary>
        /// The named layers in document order; ID is the index, InternalID the WMS name, Alias the title.
        /// </summary>
        public static LayerInfo[] ParseLayers(XDocument Doc)
        {
            return Doc.Descendants().Where(x => x.Name.LocalName == "Layer" && Child(x, "Name") != null)
                .Select((x, i) => new LayerInfo()
                {
                    ID = i,
                    InternalID = Child(x, "Name").Value,
                    Name = Child(x, "Name").Value,
                    Alias = Child(x, "Title") == null ? Child(x, "Name").Value : Child(x, "Title").Value,
                    DefaultVisibility = true,
                    SubLayerIds = new int[0],
                    MaxScale = double.PositiveInfinity
                }).ToArray();
        }

        /// <summary>
        /// The EPSG code of the first SRS/CRS the service offers, where it is a number.
        /// </summary>
        public static int? ParseSpatialReference(XDocument Doc)
        {
            foreach (var crs in Doc.Descendants().Where(x => x.Name.LocalName == "SRS" || x.Name.LocalName == "CRS"))
            {
                foreach (var code in crs.Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int wkid;
                    if (code.StartsWith("EPSG:", StringComparison.OrdinalIgnoreCase) && int.TryParse(code.Substring(5), out wkid))
                        return wkid;
                }
            }
            return null;
        }

        /// <summary>
        /// The first bounding box given in the spatial reference (EPSG code), else the first one at all.
        /// </summary>
        public static Envelope ParseFullExtent(XDocument Doc, int? Wkid)
        {
            var boxes = Doc.Descendants().Where(x => x.Name.LocalName == "BoundingBox").ToList();
            var box = boxes.FirstOrDefault(x => Wkid.HasValue && ((XmlSupport.FindAttribute(x, "SRS") ?? XmlSupport.FindAttribute(x, "CRS")) ?? new XAttribute("x", "")).Value.Equals("EPSG:" + Wkid, StringComparison.OrdinalIgnoreCase))
                ?? boxes.FirstOrDefault();
            if (box == null)
                return null;
            return new Envelope(
                XmlSupport.GetAttrValueAsDouble(XmlSupport.FindAttribute(box, "minx")),
                XmlSupport.GetAttrValueAsDouble(XmlSupport.FindAttribute(box, "miny")),
                XmlSupport.GetAttrValueAsDouble(XmlSupport.FindAttribute(box, "maxx")),
                XmlSupport.GetAttrValueAsDouble(XmlSupport.FindAttribute(box, "maxy")));
        }

        /// <summary>
        /// The image formats GetMap offers.
        /// </summary>
        public static string[] ParseImageFormats(XDocument Doc)
        {
            var getMap = Doc.Descendants().FirstOrDefault(x => x.Name.LocalName == "GetMap");
            return getMap == null ? new string[0] : getMap.Elements().Where(x => x.Name.LocalName == "Format").Select(x => x.Value.Trim()).ToArray();
        }

        private static XElement Child(XElement Parent, string Name)
        {
            return Parent.Elements().FirstOrDefault(x => x.Name.LocalName == Name);
        }
    }
}
