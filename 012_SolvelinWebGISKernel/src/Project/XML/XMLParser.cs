using System;
using System.Xml.Linq;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client;
using Solvelin.WebGIS.Kernel.Project.Definitions;
using Solvelin.WebGIS.Kernel.General;
using System.Collections.Generic;

namespace Solvelin.WebGIS.Kernel.Project.XML
{
    /// <summary>
    /// 專案 XML 解析器
    /// </summary>
    public static class XMLParser
    {
        /// <summary>
        /// 處理 Metadata 元素
        /// </summary>
        /// <param name="Source"></param>
        /// <returns></returns>
        internal static MetadataUnit CreateMetadata(XElement Source)
        {
            XElement _Metadata = Source.Element("Metadata");

           if( _Metadata != null)
           {
               // A Metadata element without a Url attribute throws NullReferenceException here. A
               // missing Metadata element is not an error and gives null.
               return new MetadataUnit( _Metadata.Attribute("Url").Value);
           }
           else
           {
               return null;
           }

              
           
        }



        #region 解析

        /// <summary>
        /// 文化特性資訊(慣用語系)
        /// </summary>
        private static System.Globalization.CultureInfo _Culture = new System.Globalization.CultureInfo("en-US");

        internal static ESRI.ArcGIS.Client.ArcGISDynamicMapServiceLayer.RestImageFormat ParseImageFormat(string Format)
        {
            // Matching is exact and case-sensitive, so "png8", null or any text not listed falls
            // to the default, PNG24.
            switch (Format)
            {
                case "PNG24":return ESRI.ArcGIS.Client.ArcGISDynamicMapServiceLayer.RestImageFormat.PNG24;
                case "JPG":return ESRI.ArcGIS.Client.ArcGISDynamicMapServiceLayer.RestImageFormat.JPG;
                case "PNG8":return ESRI.ArcGIS.Client.ArcGISDynamicMapServiceLayer.RestImageFormat.PNG8;
                case "PNG32":return ESRI.ArcGIS.Client.ArcGISDynamicMapServiceLayer.RestImageFormat.PNG32;
                default:return ESRI.ArcGIS.Client.ArcGISDynamicMapServiceLayer.RestImageFormat.PNG24;
            }
        }

        internal static ESRI.ArcGIS.Client.Geometry.Envelope ParseExtent(XElement Source)
        {
            
            Envelope _Extent = null;

            // Returns null when no extent element is given. Otherwise all four bound attributes
            // must exist, and unreadable text becomes 0 instead of failing; for example,
            // XMin="abc" gives XMin 0.
            if (Source != null)
            {
                _Extent = new Envelope();
                _Extent.XMin = ParseDouble(Source.Attribute("XMin").Value);
                _Extent.XMax = ParseDouble(Source.Attribute("XMax").Value);
                _Extent.YMin = ParseDouble(Source.Attribute("YMin").Value);
                _Extent.YMax = ParseDouble(Source.Attribute("YMax").Value);
            }

            return _Extent;

        }

        /// <summary>
        /// 文字轉雙精度
        /// </summary>
        /// <param name="Source"></param>
        /// <returns></returns>
        internal static double ParseDouble(string Source)
        {
            double ret;


            // The fixed en-US culture makes '.' the decimal mark whatever the machine locale is,
            // so "121.5" reads as 121.5. The result of TryParse is ignored, so on failure ret
            // stays 0 and is returned.
            double.TryParse(Source, System.Globalization.NumberStyles.Float, _Culture, out ret);

            // Text such as "NaN" parses to double.NaN, and only that case is replaced by 1.0.
            if (!Double.IsNaN(ret))
            {
                return ret;
            }
            else
            {
                return 1.0;
            }

        }

        #endregion



        #region 建立清單

        

        internal static List<string> CreateLayerList(XElement Source, string ElementName)
        {
          

            // Null means the named element is absent, and an empty list means it is present with
            // no children. Every child, whatever its name, must carry an ID attribute.
            List<string> _ShowLayers = null;

            XElement _ShowLayers_1 = Source.Element(ElementName);
            if (_ShowLayers_1 != null)
            {
                _ShowLayers = new List<string>();
                foreach (var _Layer in _ShowLayers_1.Elements())
                {
                    _ShowLayers.Add(_Layer.Attribute("ID").Value);
                }
            }

            return _ShowLayers;
        }

        internal static List<Graphic> ParseGraphics(XElement cSource)
        {
            // Always returns a list, which is empty when cSource is null or has no Graphic
            // children. Each graphic gets only the geometry built from its Geometry attribute.
            List<Graphic> _Graphics = new List<Graphic>();

            if (cSource != null)
            {
               
                foreach( var _Graphic  in cSource.Elements("Graphic"))
                {
                    Graphic _G = new Graphic() ;
                    _G.Geometry = GService.STGeometry.STGeometryParser.CreateGeometry( _Graphic.Attribute("Geometry").Value );

                    _Graphics.Add(_G);

                }
            }
            return _Graphics;
        }

        internal static void ParseSublayerMappings(XElement Source,
            out Dictionary<string, string> NamesMapping,
            out Dictionary<string, XCopyright> CopyrightMapping,
            out Dictionary<string, XMetadata> MetadataMapping)
        {
            
         
            // The output maps are created before the null check, so a null Source still yields
            // three empty maps.
            NamesMapping = new Dictionary<string, string>();
            CopyrightMapping = new Dictionary<string, XCopyright>();
            MetadataMapping = new Dictionary<string, XMetadata>();

            if (Source != null)
            {
                // Each map is keyed by the layer's ID attribute. If two Layer elements share an ID
                // and both add to the same map, Dictionary.Add throws ArgumentException.
                foreach (var _LayerElement in Source.Elements("Layer"))
                {
                    #region 圖層名稱

                    if (_LayerElement.Attribute("Name") != null)
                    {
                        NamesMapping.Add(_LayerElement.Attribute("ID").Value, _LayerElement.Attribute("Name").Value);
                    }


                    #endregion

                    #region 圖層版權

                    XCopyright _Copyright = new XCopyright() { CopyrightValues = XMLParser.CreateCopyright(_LayerElement).Values };
                    if (_Copyright.CopyrightValues.Count > 0)
                    {
                        CopyrightMapping.Add(_LayerElement.Attribute("ID").Value, _Copyright);
                    }


                    #endregion

                    #region 圖層 Metadata

                   MetadataUnit _Metadata  = XMLParser.CreateMetadata(_LayerElement);
 
                   if (_Metadata != null)
                   {
                       MetadataMapping.Add(_LayerElement.Attribute("ID").Value, new XMetadata(_Metadata.Uri)    );
                   }
                    #endregion
                }
            }


        }

        internal static CopyrightUnit CreateCopyright(XElement Source)
        {
            CopyrightUnit _Unit = new CopyrightUnit();

            XElement _Copyright = Source.Element("Copyright");

            if (_Copyright != null)
            {
                XAttribute _ValueAttr = _Copyright.Attribute("Value");
                if (_ValueAttr != null)
                {
                    XAttribute _SeparatorAttr = _Copyright.Attribute("Separator");
                    string _Separator = (_SeparatorAttr == null) ? ";" : _SeparatorAttr.Value;
                    // Each character of Separator is its own delimiter, and empty pieces are
                    // removed before trimming. For example, "A; B;;C" gives "A", "B" and "C",
                    // while "A; ;B" gives "A", "" and "B".
                    string[] copyrights = _ValueAttr.Value.Split(_Separator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    foreach (string c in copyrights)
                    {
                        _Unit.AddValue(c.Trim());
                    }

                }
                else
                {
                    // When there is no Value attribute, each child element supplies one value from
                    // its own Value attribute, untrimmed.
                    foreach (var _Value in _Copyright.Elements())
                    {
                        _Unit.AddValue(_Value.Attribute("Value").Value);
                    }
                }




            }

            return _Unit;

        }




        #endregion


        
    }
}
