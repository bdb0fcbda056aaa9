/*
 * Gets a map image URL from an ArcIMS-style service in two asynchronous steps. CreateUrl POSTs an
 * ArcXML image request, built by ArcXMLProvider, to the proxied service URL. The completion
 * handler then reads the first IMAGE/OUTPUT url from the reply and passes it to the callback
 * stored in a field. Any failure reaching or parsing the reply yields an empty string. The static
 * helpers build a GET_IMAGE request and wrap it in the ARCXML/REQUEST envelope.
 */
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Presentation.ImageSupport.MapImages;
using Solvelin.WebGIS.Presentation.Support;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace Solvelin.WebGIS.Presentation.ImageSupport.ImageLoaders
{
   public class IMSImageLoader : ImageLoader
   {
      /// <summary>
      /// Kept in a field because the reply arrives later in the event handler; a second CreateUrl
      /// before completion replaces it.
      /// </summary>
      private Action<string> OnUrlCreated;

      protected override void CreateUrl(MapImageBasicSettings BaseSettings, MapImageVariableSettings VarSettings, Action<string> OnUrlCreated)
      {
         this.OnUrlCreated = OnUrlCreated; 
         var Url = UriProxyHandler.PrefixProxy(BaseSettings.MapServiceUrl);
         string ArcXMLRequest = Solvelin.WebGIS.ServiceLayer.IMS.ArcXML.ArcXMLProvider.ArcXMLGetImage(BaseSettings.VisibleLayers, VarSettings.Extent, VarSettings.Width, VarSettings.Height);

         using (var client = new WebClient())
         {
            // Subscribed before the upload starts so the completion cannot be missed.
            client.UploadStringCompleted += new UploadStringCompletedEventHandler(client_UploadStringCompleted);
            client.UploadStringAsync(Url, "POST", ArcXMLRequest);
         }
      }

      void client_UploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
      {
         var result = string.Empty;
         // e.Result throws when the request failed or was cancelled, and malformed XML throws in
         // parsing; both are swallowed, so the callback receives an empty string.
         try
         {
            result = ExtractImageURL(e.Result);
         }
         catch (Exception)
         {
         }
         
         if (this.OnUrlCreated != null)
            this.OnUrlCreated(result);
      }

      private string ExtractImageURL(string ArcXMLString)
      {
         var xdoc = XDocument.Parse(ArcXMLString);
         // An IMAGE without an OUTPUT child makes Element return null, and the Attribute call then
         // throws during ToList; the caller's catch turns that into an empty result.
         var results = xdoc.Descendants("IMAGE").Select(pElement => pElement.Element("OUTPUT").Attribute("url"));

         List<XAttribute> _results = results.ToList();
         string ReturnValue = "";

         // Only the first url is used; with no IMAGE elements the result stays empty. The string
         // cast yields the attribute's value.
         if( _results.Count > 0)
                 ReturnValue = (string) _results[0];

         return ReturnValue;
      }

      public static string ArcXMLGetImage(IList<string> LayerNames, Envelope Extent,
         int Width, int Height)
      {
         var result = new StringBuilder();
         result.Append(@"<GET_IMAGE>");
         result.Append(@"<PROPERTIES>");
         // Formatting with en-US keeps dots as decimal separators, so 10.5 is written as "10.5"
         // and never as "10,5".
         result.AppendFormat(System.Globalization.CultureInfo.GetCultureInfo("en-US"), @"<ENVELOPE minx='{0}' miny='{1}' maxx='{2}' maxy='{3}'/>", Extent.XMin,
                                                                                                    Extent.YMin,
                                                                                                    Extent.XMax,
                                                                                                    Extent.YMax);
         result.AppendFormat(@"<IMAGESIZE width='{0}' height='{1}'/>", Width, Height);
         // A white background that is also named as the transparent colour.
         result.Append(@"<BACKGROUND color='255,255,255' transcolor='255,255,255'/>");
         result.Append(@"<LAYERLIST nodefault='true'>");
         foreach (var LayerName in LayerNames)
         {
            result.AppendFormat(@"<LAYERDEF id='{0}'/>", LayerName);
         }
            result.Append(@"</LAYERLIST>");
         result.Append(@"</PROPERTIES>");
         result.Append(@"</GET_IMAGE>");
         return ArcXMLPack(result);
      }

      /// <summary>
      /// Wraps a request body in the XML declaration and the ARCXML and REQUEST elements; all
      /// attributes use single quotes.
      /// </summary>
      public static string ArcXMLPack(StringBuilder RequestContent)
      {
         var result = new StringBuilder();
         result.Append(@"<?xml version='1.0' encoding='UTF8'?>");
         result.Append(@"<ARCXML version='1.1'>"); 
         result.Append(@"<REQUEST>");
         result.Append(RequestContent);
         result.Append(@"</REQUEST>");
         result.Append(@"</ARCXML>");
         return result.ToString();
      }
   }
}
