/*
 * Builds the endpoint URLs and the ArcXML request bodies sent to the map server. ArcXMLGetURL
 * assembles the server URL, connector path and query parameters, and can route the result through
 * a proxy. Each request builder writes one inner request element and passes it to ArcXMLPack,
 * which adds the XML declaration and the ARCXML and REQUEST wrappers. Feature queries take a layer
 * id plus a shape string, an id list or a where clause, and ask for the newxml output mode.
 */
using ESRI.ArcGIS.Client.Geometry;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Solvelin.WebGIS.ServiceLayer.IMS.ArcXML
{
    public class ArcXMLProvider
    {
        /// <summary>
        /// ArcXMLGetURL appends this directly after Url with no separator added, so its leading
        /// slash supplies the path separator.
        /// </summary>
        public static string DefaultConnector = "/servlet/com.esri.esrimap.Esrimap";


        /// <summary>
        /// Adds the client version, Form=False and, for queries, CustomService=Query to the base
        /// URL. For example, service catalog with version 9.3 and no query gives
        /// ...?ServiceName=catalog&amp;ClientVersion=9.3&amp;Form=False. The proxy prefix is
        /// applied only when ProxyUrl contains non-whitespace text.
        /// </summary>
        public static string ArcXMLGetURL(string ProxyUrl, string Url, string Connector, string ServiceName, string ClientVersion, bool IsQuery)
        {
            StringBuilder B = new StringBuilder();
            B.Append(ArcXMLGetURL(Url, Connector, ServiceName));
            B.AppendFormat("&ClientVersion={0}", ClientVersion);
            B.AppendFormat("&Form={0}", "False");
            if (IsQuery) B.AppendFormat("&CustomService={0}", "Query");
            if (!string.IsNullOrWhiteSpace(ProxyUrl))
                return UriProxyHandler.PrefixProxy(B.ToString(), ProxyUrl);
            else return B.ToString();
        }
        /// <summary>
        /// Passes a null proxy, so the URL returned by this overload is never proxied.
        /// </summary>
        public static string ArcXMLGetURL(string Url, string Connector, string ServiceName, string ClientVersion, bool IsQuery) => 
            ArcXMLGetURL(null, Url, Connector, ServiceName, ClientVersion, IsQuery);
        /// <summary>
        /// Url, Connector and ServiceName are concatenated exactly as given, with no encoding.
        /// </summary>
        public static string ArcXMLGetURL(string Url, string Connector, string ServiceName)
        {
            StringBuilder B = new StringBuilder();
            B.Append(Url);
            B.Append(Connector);
            B.AppendFormat("?ServiceName={0}", ServiceName);
            return B.ToString();
        }

        /// <summary>
        /// RequestContent is appended as its current text. Every builder below except
        /// ArcXMLGetClientServices sends its body through here.
        /// </summary>
        public static string ArcXMLPack(StringBuilder RequestContent)
        {
            StringBuilder B = new StringBuilder();
            B.Append("<?xml version='1.0' encoding='UTF8'?>");
            B.Append("<ARCXML version='1.1'>");
            B.Append("<REQUEST>");
            B.Append(RequestContent);
            B.Append("</REQUEST>");
            B.Append("</ARCXML>");

            return B.ToString();
        }

        /// <summary>
        /// Returned as a bare element, without the ArcXMLPack wrapper.
        /// </summary>
        public static string ArcXMLGetClientServices() => "<GETCLIENTSERVICES />";

        /// <summary>
        /// Requests field information only; renderer, extensions and envelope are switched off.
        /// </summary>
        public static string ArcXMLGetServiceInfo()
        {
            StringBuilder B = new StringBuilder();
            B.Append("<GET_SERVICE_INFO fields='true' renderer='false' extensions='false' envelope='false'/>");
            return ArcXMLPack(B);
        }

        /// <summary>
        /// Each entry of LayerNames becomes one LAYERDEF id, in list order, inside a LAYERLIST with
        /// nodefault set to true.
        /// </summary>
        public static string ArcXMLGetImage(IList<string> LayerNames, Envelope Extent, int Width, int Height)
        {
            StringBuilder B = new StringBuilder();

            B.Append("<GET_IMAGE>");
            B.Append("<PROPERTIES>");
            B.AppendFormat(System.Globalization.CultureInfo.GetCultureInfo("en-US"), "<ENVELOPE minx='{0}' miny='{1}' maxx='{2}' maxy='{3}'/>", 
                Extent.XMin, Extent.YMin, Extent.XMax, Extent.YMax);
            B.AppendFormat("<IMAGESIZE width='{0}' height='{1}'/>", Width, Height);
            // Sets a white background and marks that same white as the transparent colour.
            B.Append("<BACKGROUND color='255,255,255' transcolor='255,255,255'/>");
            B.Append("<LAYERLIST nodefault='true'>");
            foreach (string Layer in LayerNames)
            {
                B.AppendFormat("<LAYERDEF id='{0}'/>", Layer);
            }
            B.Append("</LAYERLIST>");
            B.Append("</PROPERTIES>");
            B.Append("</GET_IMAGE>");

            return ArcXMLPack(B);
        }

        //(IMS URL)/servlet/com.esri.esrimap.Esrimap?ServiceName=(MAP Service Name)&ClientVersion=9.3&Form=False
        //Content:
        //<?xml version='1.0' encoding='UTF8'?>
        //<ARCXML version='1.1'>
        //<REQUEST>
        //<GET_IMAGE>
        //<PROPERTIES>
        //<LAYERLIST nodefault="true">
        //<LAYERDEF id="0"/>
        //<LAYERDEF id="1"/>
        //<LAYERDEF id="2"/>
        //<LAYERDEF id="3"/>
        //<LAYERDEF id="4"/>
        //<LAYERDEF id="5"/>
        //<LAYERDEF id="6"/>
        //<LAYERDEF id="7"/>
        //</LAYERLIST>
        //<LEGEND font="Verdana" autoextend="true" height="1" width="300" layerfontsize="10" valuefontsize="10" swatchheight="18" swatchwidth="26" />
        //<DRAW map="False" />
        //</PROPERTIES>
        //</GET_IMAGE>
        //</REQUEST>
        //</ARCXML>
        public static string ArcXMLGetLegend(IList<string> LayerNames, Envelope Extent, int Width, int Height, bool NoDefault)
        {
            // A null layer list returns an empty string instead of a packed request. An empty list
            // still produces a request with an empty LAYERLIST.
            if (LayerNames == null) return string.Empty;
            StringBuilder B = new StringBuilder();

            B.Append("<GET_IMAGE>");
            B.Append("<PROPERTIES>");
            // The bool is formatted as True or False, capitalised, unlike the lowercase literals
            // used elsewhere in these requests.
            B.AppendFormat("<LAYERLIST nodefault='{0}'>", NoDefault);
            foreach (string Layer in LayerNames)
            {
                B.AppendFormat("<LAYERDEF id='{0}'/>", Layer);
            }
            B.Append("</LAYERLIST>");
            B.Append("<LEGEND font='Verdana' autoextend='true' height='1' width='300' layerfontsize='10' valuefontsize='10' swatchheight='18' swatchwidth='26' />");
            B.Append("<DRAW map='False' />");
            B.Append("</PROPERTIES>");
            B.Append("</GET_IMAGE>");
            return ArcXMLPack(B);
        }

        //<GET_FEATURES outputmode="newxml" geometry="false" globalenvelope="false">
        //<LAYER id="43294a3f7ee044eaa355f77cf13162951000"/>
        //<SPATIALQUERY > 
        //<SPATIALFILTER relation="area_intersection">
        //<BOX minx="1310453.7500" miny="6321043.0000" maxx="1336439.1250" maxy="6339451.5000"/>
        //</SPATIALFILTER> 
        //</SPATIALQUERY>
        //</GET_FEATURES>
        public static string ArcXMLSpatialFilter(string ArcXMLShape, string LayerID)
        {
            // ArcXMLShape is inserted verbatim, so it must already be well-formed shape markup
            // such as CreateArcXMLShape produces. geometry is set to false for this query.
            StringBuilder B = new StringBuilder();

            B.Append("<GET_FEATURES outputmode='newxml' geometry='false' globalenvelope='false'>");
            B.Append("<LAYER id='" + LayerID + "' />");
            B.Append("<SPATIALQUERY >");
            B.Append("<SPATIALFILTER relation='area_intersection'>");
            B.Append(ArcXMLShape);
            B.Append("</SPATIALFILTER>");
            B.Append("</SPATIALQUERY>");
            B.Append("</GET_FEATURES>");
            return ArcXMLPack(B);
        }

        //<GET_FEATURES outputmode="newxml" geometry="true" globalenvelope="false">
        //<LAYER id="43294a3f7ee044eaa355f77cf13162951000"/>
        //<SPATIALQUERY subfields="#ALL#" where="OBJECTID in (78072, 78079)" />
        //</GET_FEATURES>
        public static string ArcXMLOIDFilter(string FieldName, int[] OIDs, string LayerID)
        {
            StringBuilder B = new StringBuilder();

            B.Append("<GET_FEATURES outputmode='newxml' geometry='true' globalenvelope='false'>");
            B.Append("<LAYER id='" + LayerID + "' />");
            // The ids are joined with commas. For example, OBJECTID with {78072, 78079} gives
            // where='OBJECTID in (78072,78079)', while an empty array gives 'in ()'.
            B.AppendFormat("<SPATIALQUERY subfields='#ALL#' where='{0} in ({1})'/>", FieldName, string.Join(",", OIDs));
            B.Append("</GET_FEATURES>");
            return ArcXMLPack(B);
        }

        public static string ArcXMLAttributeFilter(bool ReturnGeometry, string WhereClause, string LayerID)
        {
            StringBuilder B = new StringBuilder();

            // ReturnGeometry is written as the lowercase literal true or false.
            B.AppendFormat("<GET_FEATURES outputmode='newxml' geometry='{0}' globalenvelope='false'>", ReturnGeometry?"true":"false");
            B.Append("<LAYER id='" + LayerID + "' />");
            string SQLClause = WhereClause?.Trim();
            // A null, empty or whitespace-only clause becomes 1=0, a condition no row satisfies,
            // so the query returns no features rather than all of them. Otherwise the trimmed
            // clause is escaped to fit inside the single-quoted attribute.
            B.AppendFormat("<SPATIALQUERY subfields='#ALL#' where='{0}'/>", string.IsNullOrEmpty(SQLClause) ? "1=0" : EscapeSpecChars(SQLClause));
            B.Append("</GET_FEATURES>");
            return ArcXMLPack(B);
        }

        /// <summary>
        /// Ampersands are replaced first so the entities added by later steps are not escaped
        /// again. For example, NAME='A&amp;B' becomes NAME=&amp;apos;A&amp;amp;B&amp;apos;.
        /// Apostrophes must be escaped because the where attribute is delimited by single quotes.
        /// </summary>
        private static string EscapeSpecChars(string WhereClause)
        {
            StringBuilder B = new StringBuilder(WhereClause);
            B.Replace("&", "&amp;");
            B.Replace("\"", "&quot;");
            B.Replace(">", "&gt;");
            B.Replace("<", "&lt;");
            B.Replace("'", "&apos;");
            return B.ToString();
        }
    }
}
