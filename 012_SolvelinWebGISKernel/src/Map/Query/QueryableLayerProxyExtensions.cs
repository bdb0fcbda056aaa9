using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.Query;
using Solvelin.WebGIS.ServiceLayer.IMS;
using Solvelin.WebGIS.ServiceLayer.IMS.ArcXML;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Tasks;
using System.Collections.Generic;

namespace Solvelin.WebGIS.Kernel.Map.Query
{
    public static class QueryableLayerProxyExtensions
    {
        /// <summary>
        /// Execute a QueryParams on a <see cref="StructuredQueryableLayerProxy"/>.
        /// </summary>
        /// <param name="LayerProxy">The layer proxy.</param>
        /// <param name="Params">The parameters.</param>
        /// <param name="LayerIDs">The layer ids.</param>
        public static void ExecuteQuery(this StructuredQueryableLayerProxy LayerProxy,
                                        QueryParams Params, int[] LayerIDs)
        {
            if (LayerIDs.Length == 0)
            {
                // if there is no selected sublayer -> do nothing. 
                if (Params.QueryCompleted != null)
                    Params.QueryCompleted(null);
            }
            else if (LayerProxy is DynamicMapServiceLayerProxy)
            {
                if (Params is SpatialQueryParams)
                    ExecuteQuery((DynamicMapServiceLayerProxy)LayerProxy, (SpatialQueryParams)Params, LayerIDs);
                else if (Params is OIDQueryParams)
                    ExecuteQuery((DynamicMapServiceLayerProxy)LayerProxy, (OIDQueryParams)Params, LayerIDs);
                else if (Params is AttributeQueryParams)
                    ExecuteQuery((DynamicMapServiceLayerProxy)LayerProxy, (AttributeQueryParams)Params, LayerIDs);
            }
            else if (LayerProxy is IMSMapServiceLayerProxy)
            {
                if (Params is SpatialQueryParams)
                    ExecuteQuery((IMSMapServiceLayerProxy)LayerProxy, (SpatialQueryParams)Params, LayerIDs);
                else if (Params is OIDQueryParams)
                    ExecuteQuery((IMSMapServiceLayerProxy)LayerProxy, (OIDQueryParams)Params, LayerIDs);
                else if (Params is AttributeQueryParams)
                    ExecuteQuery((IMSMapServiceLayerProxy)LayerProxy, (AttributeQueryParams)Params, LayerIDs);
            }
        }
        /// <summary>
        /// Execute a QueryParams on a <see cref="SimpleQueryableLayerProxy"/>.
        /// </summary>
        /// <param name="LayerProxy">The layer proxy.</param>
        /// <param name="Params">The parameters.</param>
        public static void ExecuteQuery(this SimpleQueryableLayerProxy LayerProxy, QueryParams Params)
        {
            if (Params is SpatialQueryParams)
                LayerProxy.ExecuteQuery((SpatialQueryParams)Params);
            else if (Params is OIDQueryParams)
                LayerProxy.ExecuteQuery((OIDQueryParams)Params);
            else if (Params is AttributeQueryParams)
                LayerProxy.ExecuteQuery((AttributeQueryParams)Params);
        }
        /// <summary>
        /// Execute a QueryParams on a <see cref="ShapefileLayerProxy"/>.
        /// </summary>
        /// <param name="LayerProxy">The layer proxy.</param>
        /// <param name="Params">The parameters.</param>
        public static void ExecuteQuery(this ShapefileLayerProxy LayerProxy, QueryParams Params)
        {
            if (Params is SpatialQueryParams)
            {
                ShpLayerQueryUnit cShpUnit = new ShpLayerQueryUnit(LayerProxy, Params.QueryCompleted);
                cShpUnit.ExecuteSpatialQuery((SpatialQueryParams)Params);
            }
        }

        #region DynamicMapService

        /// <summary>
        /// Execute a <see cref="SpatialQueryParams"/> on <see cref="DynamicMapServiceLayerProxy"/>.
        /// </summary>
        /// <param name="LayerProxy">The layer proxy.</param>
        /// <param name="Params">The parameters.</param>
        /// <param name="LayerIDs">The layer ids.</param>
        private static void ExecuteQuery(this DynamicMapServiceLayerProxy LayerProxy,
                                        SpatialQueryParams Params, int[] LayerIDs)
        {
            AGSLayerQueryUnit cAGSUnit = new AGSLayerQueryUnit(LayerProxy, Params.QueryCompleted);
            string URL;
            ESRI.ArcGIS.Client.Tasks.Query cQueryParam;
            foreach (int LayerID in LayerIDs)
            {
                URL = DynamicMapServiceLayerGetURL(LayerProxy, LayerID);
                
                foreach (Geometry geometry in Params.GeometryList)
                {
                    cQueryParam = new ESRI.ArcGIS.Client.Tasks.Query()
                    {
                        Geometry = geometry,
                        SpatialRelationship = Params.Relationship,
                        ReturnGeometry = Params.ReturnGeometry,
                        OutFields = new OutFields { "*" }
                    };
                    cAGSUnit.AddQuery(URL, LayerProxy.FindSubLayer(LayerID), cQueryParam);
                }
            }

            //... and finally, calling the AGS URL query
            cAGSUnit.Execute();
        }

        /// <summary>
        /// Execute a <see cref="OIDQueryParams"/> on <see cref="DynamicMapServiceLayerProxy"/>.
        /// </summary>
        /// <param name="LayerProxy">The layer proxy.</param>
        /// <param name="Params">The parameters.</param>
        /// <param name="LayerIDs">The layer ids.</param>
        private static void ExecuteQuery(this DynamicMapServiceLayerProxy LayerProxy,
                                OIDQueryParams Params, int[] LayerIDs)
        {
            AGSLayerQueryUnit cAGSUnit = new AGSLayerQueryUnit(LayerProxy, Params.QueryCompleted);

            // build the string of IDs
            List<int> IDs = new List<int>();
            foreach (FeedbackGraphic item in Params.Features)
            {
                IDs.Add(item.ID);
            }

            // building up AGS queries for each sublayer
            string URL;
            ESRI.ArcGIS.Client.Tasks.Query cQueryParam;
            foreach (int LayerID in LayerIDs)
            {
                URL = DynamicMapServiceLayerGetURL(LayerProxy, LayerID);

                cQueryParam = new ESRI.ArcGIS.Client.Tasks.Query()
                {
                    ReturnGeometry = true,
                    Where = string.Format("{0} in ({1})", Params.FieldName, string.Join(",", IDs))
                };
                cAGSUnit.AddQuery(URL, LayerProxy.FindSubLayer(LayerID), cQueryParam);
            }

            //... and finally, calling the AGS URL query
            cAGSUnit.Execute();
        }

        /// <summary>
        /// Execute a <see cref="AttributeQueryParams"/> on <see cref="DynamicMapServiceLayerProxy"/>.
        /// </summary>
        /// <param name="LayerProxy">The layer proxy.</param>
        /// <param name="Params">The parameters.</param>
        /// <param name="LayerIDs">The layer ids.</param>
        private static void ExecuteQuery(this DynamicMapServiceLayerProxy LayerProxy,
                                AttributeQueryParams Params, int[] LayerIDs)
        {
            AGSLayerQueryUnit cAGSUnit = new AGSLayerQueryUnit(LayerProxy, Params.QueryCompleted);

            // building up AGS queries for each sublayer
            string URL;
            ESRI.ArcGIS.Client.Tasks.Query cQueryParam;
            foreach (int LayerID in LayerIDs)
            {
                URL = DynamicMapServiceLayerGetURL(LayerProxy, LayerID);

                cQueryParam = new ESRI.ArcGIS.Client.Tasks.Query();
                cQueryParam.ReturnGeometry = Params.ReturnGeometry;
                cQueryParam.Where = Params.WhereClause;

                cAGSUnit.AddQuery(URL, LayerProxy.FindSubLayer(LayerID), cQueryParam);
            }

            //... and finally, calling the AGS URL query
            cAGSUnit.Execute();
        }

        /// <summary>
        /// Gets the URL for a <see cref="DynamicMapServiceLayerProxy"/>.
        /// </summary>
        /// <param name="LayerProxy">The layer proxy.</param>
        /// <param name="SubLayerID">The sublayer ID.</param>
        /// <returns></returns>
        private static string DynamicMapServiceLayerGetURL(DynamicMapServiceLayerProxy LayerProxy, int SubLayerID)
        {
            return string.Format("{0}/{1}", LayerProxy.Url, SubLayerID);
        }
        #endregion

        #region SimpleQueryableLayerProxy
        /// <summary>
        /// Execute the <see cref="SpatialQueryParams"/> on <see cref="SimpleQueryableLayerProxy"/>.
        private static void ExecuteQuery(this SimpleQueryableLayerProxy LayerProxy, SpatialQueryParams Params)
        {
            SimpleQueryLayerQueryUnit cAGSUnit = new SimpleQueryLayerQueryUnit(LayerProxy, Params.QueryCompleted);
            string URL = LayerProxy.Url;
            ESRI.ArcGIS.Client.Tasks.Query cQueryParam;
            foreach (Geometry geometry in Params.GeometryList)
			{
                cQueryParam = new ESRI.ArcGIS.Client.Tasks.Query()
                {
                    Geometry = geometry,
                    SpatialRelationship = Params.Relationship,
                    ReturnGeometry = Params.ReturnGeometry,
                    OutFields = new OutFields { "*" }
                };
                cAGSUnit.AddQuery(URL, LayerProxy.SubLayer, cQueryParam);
            }
            cAGSUnit.Execute();
        }

        /// <summary>
        /// Execute a <see cref="OIDQueryParams"/> on <see cref="SimpleQueryableLayerProxy"/>.
        /// </summary>
        /// <param name="LayerProxy">The layer proxy.</param>
        /// <param name="Params">The parameters.</param>
        private static void ExecuteQuery(this SimpleQueryableLayerProxy LayerProxy, OIDQueryParams Params)
        {
            SimpleQueryLayerQueryUnit cAGSUnit = new SimpleQueryLayerQueryUnit(LayerProxy, Params.QueryCompleted);

            // build the string of IDs
            List<int> IDs = new List<int>();
            foreach (FeedbackGraphic item in Params.Features)
            {
                IDs.Add(item.ID);
            }

            string URL = LayerProxy.Url;
            ESRI.ArcGIS.Client.Tasks.Query cQueryParam;
            cQueryParam = new ESRI.ArcGIS.Client.Tasks.Query()
            {
                ReturnGeometry = true,
                Where = string.Format("{0} in ({1})", Params.FieldName, string.Join(",", IDs))
            };
            cAGSUnit.AddQuery(URL, LayerProxy.SubLayer, cQueryParam);
            cAGSUnit.Execute();
        }

        /// <summary>
        /// Execute a <see cref="AttributeQueryParams"/> on <see cref="SimpleQueryableLayerProxy"/>.
        /// </summary>
        /// <param name="LayerProxy">The layer proxy.</param>
        /// <param name="Params">The parameters.</param>
        private static void ExecuteQuery(this SimpleQueryableLayerProxy LayerProxy, AttributeQueryParams Params)
        {
            SimpleQueryLayerQueryUnit cAGSUnit = new SimpleQueryLayerQueryUnit(LayerProxy, Params.QueryCompleted);

            // building up AGS queries for each sublayer
            string URL = LayerProxy.Url;
            ESRI.ArcGIS.Client.Tasks.Query cQueryParam;

            cQueryParam = new ESRI.ArcGIS.Client.Tasks.Query();
            cQueryParam.ReturnGeometry = Params.ReturnGeometry;
            cQueryParam.Where = Params.WhereClause;

            cAGSUnit.AddQuery(URL, LayerProxy.SubLayer, cQueryParam);

            cAGSUnit.Execute();
        }
        #endregion

        #region IMSMapService
        /// <summary>
        /// Execute a <see cref="SpatialQueryParams"/> on <see cref="IMSMapServiceLayerProxy"/>.
        /// </summary>
        /// <param name="LayerProxy">The layer proxy.</param>
        /// <param name="Params">The parameters.</param>
        /// <param name="LayerIDs">The layer ids.</param>
        private static void ExecuteQuery(this IMSMapServiceLayerProxy LayerProxy,
                                        SpatialQueryParams Params, int[] LayerIDs)
        {
            IMSLayerQueryUnit cIMSUnit = new IMSLayerQueryUnit(LayerProxy, Params.QueryCompleted);

            IMSMapServiceLayer cLayer = (IMSMapServiceLayer)LayerProxy.Layer;
            string URL = cLayer.GetUrlWithClientVersion(true, true).ToString();

            SubLayer cSubLayer;
            string InternalID;
            string ArcXMLShape;
            string Query;
            foreach (int LayerID in LayerIDs)
            {
                cSubLayer = LayerProxy.FindSubLayer(LayerID);
                InternalID = cLayer.Layers[LayerID].InternalID;

                foreach (Geometry geometry in Params.GeometryList)
                {
                    //ArcXML Shape
                    ArcXMLShape = ArcXMLGeometryParser.CreateArcXMLShape(new List<Geometry>() { geometry });
                    //ArcXMLSpatial Filter
                    Query = ArcXMLProvider.ArcXMLSpatialFilter(ArcXMLShape, InternalID);
                    cIMSUnit.AddQuery(URL, cSubLayer, Query);
                }
            }
            cIMSUnit.Execute();
        }

        /// <summary>
        /// Execute a <see cref="OIDQueryParams"/> on <see cref="IMSMapServiceLayerProxy"/>.
        /// </summary>
        /// <param name="LayerProxy">The layer proxy.</param>
        /// <param name="Params">The parameters.</param>
        /// <param name="LayerIDs">The layer ids.</param>
        private static void ExecuteQuery(this IMSMapServiceLayerProxy LayerProxy,
                                        OIDQueryParams Params, int[] LayerIDs)
        {
            IMSLayerQueryUnit cIMSUnit = new IMSLayerQueryUnit(LayerProxy, Params.QueryCompleted);

            IMSMapServiceLayer cLayer = (IMSMapServiceLayer)LayerProxy.Layer;
            string URL = cLayer.GetUrlWithClientVersion(true, true).ToString();

            // build the string of IDs
            List<int> IDs = new List<int>();
            foreach (FeedbackGraphic item in Params.Features)
            {
                IDs.Add(item.ID);
            }

            SubLayer cSubLayer;
            string InternalID;
            string Query;
            foreach (int LayerID in LayerIDs)
            {
                cSubLayer = LayerProxy.FindSubLayer(LayerID);
                InternalID = cLayer.Layers[LayerID].InternalID;
                //ArcXMLSearch Filter
                Query = ArcXMLProvider.ArcXMLOIDFilter(Params.FieldName, IDs.ToArray(), InternalID);
                cIMSUnit.AddQuery(URL, cSubLayer, Query);
            }

            //... and finally, calling the IMS URL query
            cIMSUnit.Execute();
        }

        /// <summary>
        /// Execute a <see cref="AttributeQueryParams"/> on <see cref="IMSMapServiceLayerProxy"/>.
        /// </summary>
        /// <param name="LayerProxy">The layer proxy.</param>
        /// <param name="Params">The parameters.</param>
        /// <param name="LayerIDs">The layer ids.</param>
        private static void ExecuteQuery(this IMSMapServiceLayerProxy LayerProxy,
                                        AttributeQueryParams Params, int[] LayerIDs)
        {
            IMSLayerQueryUnit cIMSUnit = new IMSLayerQueryUnit(LayerProxy, Params.QueryCompleted);

            IMSMapServiceLayer cLayer = (IMSMapServiceLayer)LayerProxy.Layer;
            string URL = cLayer.GetUrlWithClientVersion(true, true).ToString();

            SubLayer cSubLayer;
            string InternalID;
            string Query;
            foreach (int LayerID in LayerIDs)
            {
                cSubLayer = LayerProxy.FindSubLayer(LayerID);
                InternalID = cLayer.Layers[LayerID].InternalID;

                // ArcXML Search Filter
                Query = ArcXMLProvider.ArcXMLAttributeFilter(Params.ReturnGeometry, Params.WhereClause, InternalID);

                cIMSUnit.AddQuery(URL, cSubLayer, Query);
            }

            //... and finally, calling the IMS URL query
            cIMSUnit.Execute();
        }
        #endregion
    }
}
