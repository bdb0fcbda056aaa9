/*
 * Builds numbered catalogues of the layers on every managed map and of the resources held by the
 * map resource manager, so that each distinct service or file gets one ID. Each constructor walks
 * its source once and passes candidates to an add method. The add method first asks the matching
 * Find method whether an equivalent entry already exists. Equivalence is decided per concrete type
 * by comparing the URL plus a type-specific setting, or the file path. IDs start at 1 and rise by
 * one per accepted entry, and -1 means "not found".
 */
using System.Collections.Generic;
using Solvelin.WebGIS.Kernel.Map;
using System;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.ServiceLayer.IMS;
using ESRI.ArcGIS.Client;
using System.Linq;
using Solvelin.WebGIS.ServiceLayer.WMS;
using Solvelin.WebGIS.ServiceLayer.Mar;
using Solvelin.WebGIS.Kernel.Map.Layers;
using Solvelin.WebGIS.Kernel.MapManagement;

namespace Solvelin.WebGIS.Kernel.Project
{
    /// <summary>
    /// 列举所有圖層
    /// </summary>
    public class EnumLayer
    {
        /// <summary>
        /// 所有圖層
        /// </summary>
        public List<XLayerInfo> Content = new List<XLayerInfo>();

        /// <summary>
        /// Next ID to assign; starting at 1 keeps every real ID clear of the -1 that FindLayerID
        /// returns for no match.
        /// </summary>
        private int Seq = 1;

        
        /// <summary>
        /// Adds service, shapefile and image proxies that are not flagged ExcludeFromProject; other
        /// proxy kinds are skipped. IDs therefore follow map order first, then layer order within
        /// each map.
        /// </summary>
        public EnumLayer(MapManager MapManager)
        {
            foreach (var item in MapManager.Maps)
            {
                IList<MapLayerProxy> cLayerProxies;

                // Reads InitialMapLayers until the map reports Initialized, and Layers after that.
                if (!item.Map.Initialized)
                {
                    cLayerProxies = item.Map.InitialMapLayers;
                }
                else
                {
                    cLayerProxies = item.Map.Layers;
                }

                foreach (var cLayer in cLayerProxies)
                {
                    // All three branches do the same thing; together they only limit which proxy
                    // kinds are enumerated.
                    if (cLayer is ServiceLayerProxy && cLayer.ExcludeFromProject == false)
                    {
                        AddLayer(cLayer);
                    }
                    else if (cLayer is ShapefileLayerProxy && cLayer.ExcludeFromProject == false)
                    {
                        AddLayer(cLayer);
                    }
                    else if (cLayer is ImageLayerProxy && cLayer.ExcludeFromProject == false)
                    {
                        AddLayer(cLayer);
                    }
                }
            }
        }

        /// <summary>
        /// 將圖層加入清單
        /// </summary>
        /// <param name="Layer">圖層</param>
        private void AddLayer(MapLayerProxy Layer)
        {
            // The duplicate check looks at the underlying ESRI layer, not the proxy. For example,
            // two maps showing the same dynamic service URL in the same image format produce one
            // entry with ID 1, and the first proxy seen is the one stored.
            if (FindLayerID(Layer.Layer) == -1)
            {
                // Post-increment: the entry takes the current counter value and the counter then
                // advances, so the first entry is 1 and the second is 2.
                Content.Add(new XLayerInfo() { ID = Seq++, LayerProxy = Layer });
            }
        }

        /// <summary>
        /// 尋找圖層ID
        /// </summary>
        /// <param name="Layer">查詢圖層</param>
        /// <returns>圖層ID，若回傳 -1，代表不存在。</returns>
        public int FindLayerID(ESRI.ArcGIS.Client.Layer Layer)
        {
            // Empty default, so a layer whose type has no branch below ends with no matches and
            // yields -1.
            XLayerInfo[] tResult = new XLayerInfo[0];

            // Each branch only compares entries of the same concrete type, so a tiled layer and a
            // dynamic layer with the same URL stay distinct.
            if (Layer is ArcGISDynamicMapServiceLayer)
            {
                var pLayer = (ArcGISDynamicMapServiceLayer)Layer;
                // Dynamic layers are equal only when both Url and ImageFormat match, so one
                // service used in two image formats gets two IDs.
                tResult = Content.Where((XLayer) => (XLayer.LayerProxy.Layer is ArcGISDynamicMapServiceLayer) && (((ArcGISDynamicMapServiceLayer)XLayer.LayerProxy.Layer).Url == pLayer.Url) && (((ArcGISDynamicMapServiceLayer)XLayer.LayerProxy.Layer).ImageFormat == pLayer.ImageFormat)).ToArray();
            }
            else if (Layer is ArcGISFeatureServiceLayer)
            {
                var pLayer = (ArcGISFeatureServiceLayer)Layer;
                // Feature service layers are compared by Url alone.
                tResult = Content.Where((XLayer) => (XLayer.LayerProxy.Layer is ArcGISFeatureServiceLayer) && (((ArcGISFeatureServiceLayer)XLayer.LayerProxy.Layer).Url == pLayer.Url)).ToArray();
            }
            else if (Layer is ArcGISTiledMapServiceLayer)
            {
                var pLayer = (ArcGISTiledMapServiceLayer)Layer;
                // Tiled layers are compared by Url alone.
                tResult = Content.Where((XLayer) => (XLayer.LayerProxy.Layer is ArcGISTiledMapServiceLayer) && (((ArcGISTiledMapServiceLayer)XLayer.LayerProxy.Layer).Url == pLayer.Url)).ToArray();
            }
            else if (Layer is ArcGISImageServiceLayer)
            {
                var pLayer = (ArcGISImageServiceLayer)Layer;
                // Image service layers are compared by Url alone.
                tResult = Content.Where((XLayer) => (XLayer.LayerProxy.Layer is ArcGISImageServiceLayer) && (((ArcGISImageServiceLayer)XLayer.LayerProxy.Layer).Url == pLayer.Url)).ToArray();
            }
            else if (Layer is IMSMapServiceLayer)
            {
                var pLayer = (IMSMapServiceLayer)Layer;
                // IMS layers must agree on all three of ServerUrl, ServiceName and ClientVersion.
                tResult = Content.Where((XLayer) => (XLayer.LayerProxy.Layer is IMSMapServiceLayer) && (((IMSMapServiceLayer)XLayer.LayerProxy.Layer).ServerUrl == pLayer.ServerUrl) && (((IMSMapServiceLayer)XLayer.LayerProxy.Layer).ServiceName == pLayer.ServiceName) && (((IMSMapServiceLayer)XLayer.LayerProxy.Layer).ClientVersion == pLayer.ClientVersion)).ToArray();
            }
            else if (Layer is WMSMapServiceLayer)
            {
                var pLayer = (WMSMapServiceLayer)Layer;
                // WMS layers are compared by Url and ImageFormat together.
                tResult = Content.Where((XLayer) => (XLayer.LayerProxy.Layer is WMSMapServiceLayer) && (((WMSMapServiceLayer)XLayer.LayerProxy.Layer).Url == pLayer.Url) && (((WMSMapServiceLayer)XLayer.LayerProxy.Layer).ImageFormat == pLayer.ImageFormat)).ToArray();
            }
            else if (Layer is MarMapServiceLayer)
            {
                var pLayer = (MarMapServiceLayer)Layer;
                // Mar layers are compared by Url and the Extended value together.
                tResult = Content.Where((XLayer) => (XLayer.LayerProxy.Layer is MarMapServiceLayer) && (((MarMapServiceLayer)XLayer.LayerProxy.Layer).Url == pLayer.Url) && (((MarMapServiceLayer)XLayer.LayerProxy.Layer).Extended == pLayer.Extended)).ToArray();
            }
            else if (Layer is SolvelinShapefileLayer)
            {
                var pLayer = (SolvelinShapefileLayer)Layer;
                // Stored entries with a null or blank FullFileName never match, so each unsaved
                // shapefile layer gets its own ID. Equals is called on the stored non-blank path,
                // so a null path on the argument gives false rather than an exception. The
                // comparison is case-sensitive.
                tResult = Content.Where((x) => (x.LayerProxy.Layer is SolvelinShapefileLayer) && (!string.IsNullOrWhiteSpace(((SolvelinShapefileLayer)x.LayerProxy.Layer).FullFileName)) && (((SolvelinShapefileLayer)x.LayerProxy.Layer).FullFileName.Equals(pLayer.FullFileName))).ToArray();
            }
            else if (Layer is SolvelinImageLayer)
            {
                var pLayer = (SolvelinImageLayer)Layer;
                // Same file-path rule as the shapefile branch, applied to image layers.
                tResult = Content.Where((x) => (x.LayerProxy.Layer is SolvelinImageLayer) && (!string.IsNullOrWhiteSpace(((SolvelinImageLayer)x.LayerProxy.Layer).FullFileName)) && (((SolvelinImageLayer)x.LayerProxy.Layer).FullFileName.Equals(pLayer.FullFileName))).ToArray();
            }
            else;

            if (tResult.Length != 0)
            {
                // AddLayer only inserts when no match exists, so at most one entry can match and
                // the first is returned.
                return tResult[0].ID;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// 圖層資訊結構
        /// </summary>
        public struct XLayerInfo
        {
            /// <summary>
            /// 圖層
            /// </summary>
            public MapLayerProxy LayerProxy;

            /// <summary>
            /// 編號
            /// </summary>
            public int ID;
        }
    }


    /// <summary>
    /// 列舉所有資源
    /// </summary>
    public class EnumResource
    {
        /// <summary>
        /// 所有引用資源
        /// </summary>
        public List<XResourceInfo> Content = new List<XResourceInfo>();
        
        /// <summary>
        /// Next resource ID; it starts at 1, as in EnumLayer.
        /// </summary>
        private int Seq = 1;


        /// <summary>
        /// Runs two passes: master resources first, then every resource. Because duplicates are
        /// rejected, masters receive the lowest IDs, and when a master and a non-master are
        /// equivalent, the master object is the one kept. For example, a group holding [A, M] with
        /// M as master gives M ID 1 and A ID 2.
        /// </summary>
        public EnumResource(MapResources.MapResourceManager ResourceManager)
        {
            foreach (var item in ResourceManager.MapResourceGroups)
            {
                foreach (var cResource in item.MapResources)
                {
                    // Only resources with IsMaster set are added in this first pass.
                    if (cResource.TargetObject.IsMaster)
                    {
                        AddResource(cResource.TargetObject);
                    }
                }
            }

            // The second pass offers every resource again; masters already added are dropped by
            // the duplicate check.
            foreach (var item in ResourceManager.MapResourceGroups)
            {
                foreach (var cResource in item.MapResources)
                {
                    AddResource(cResource.TargetObject);
                }
            }
        }

        /// <summary>
        /// 將引用資源加入清單
        /// </summary>
        /// <param name="Resource">引用資源</param>
        private void AddResource(MapResources.MapResource.ResourceViewModel.BasicMapResource Resource)
        {
            // Excluded resources are rejected before any lookup; otherwise the resource is added
            // only if no equivalent entry exists.
            if (!Resource.ExcludeFromProject && FindResourceID(Resource) == -1)
            {
                Content.Add(new XResourceInfo() { ID = Seq++, Resource = Resource });
            }
        }

        /// <summary>
        /// 尋找引用資源ID
        /// </summary>
        /// <param name="Resource">引用資源</param>
        /// <returns></returns>
        public int FindResourceID(MapResources.MapResource.ResourceViewModel.BasicMapResource Resource)
        {
            // Resource types with no branch below return -1.
            XResourceInfo[] tResult = new XResourceInfo[0];

            if (Resource is MapResources.MapResource.ResourceViewModel.DynamicMapServiceLayerResource)
            {
                var pLayer = (MapResources.MapResource.ResourceViewModel.DynamicMapServiceLayerResource)Resource;
                // Dynamic resources match on Url and ImageFormat, mirroring the layer rule.
                tResult = Content.Where((XLayer) => (XLayer.Resource is MapResources.MapResource.ResourceViewModel.DynamicMapServiceLayerResource) &&
                    (((MapResources.MapResource.ResourceViewModel.DynamicMapServiceLayerResource)XLayer.Resource).Url == pLayer.Url) &&
                    (((MapResources.MapResource.ResourceViewModel.DynamicMapServiceLayerResource)XLayer.Resource).ImageFormat == pLayer.ImageFormat)).ToArray();
            }
            else if (Resource is MapResources.MapResource.ResourceViewModel.FeatureServiceLayerResource)
            {
                var pLayer = (MapResources.MapResource.ResourceViewModel.FeatureServiceLayerResource)Resource;
                // Feature service resources are compared by Url alone.
                tResult = Content.Where((XLayer) => (XLayer.Resource is MapResources.MapResource.ResourceViewModel.FeatureServiceLayerResource) && (((MapResources.MapResource.ResourceViewModel.FeatureServiceLayerResource)XLayer.Resource).Url == pLayer.Url)).ToArray();
            }
            else if (Resource is MapResources.MapResource.ResourceViewModel.TiledMapServiceLayerResource)
            {
                var pLayer = (MapResources.MapResource.ResourceViewModel.TiledMapServiceLayerResource)Resource;
                // Tiled resources are compared by Url alone.
                tResult = Content.Where((XLayer) => (XLayer.Resource is MapResources.MapResource.ResourceViewModel.TiledMapServiceLayerResource) && (((MapResources.MapResource.ResourceViewModel.TiledMapServiceLayerResource)XLayer.Resource).Url == pLayer.Url)).ToArray();
            }
            else if (Resource is MapResources.MapResource.ResourceViewModel.IMSMapServiceLayerResource)
            {
                var pLayer = (MapResources.MapResource.ResourceViewModel.IMSMapServiceLayerResource)Resource;
                // The IMS resource compares Url rather than ServerUrl, together with ServiceName
                // and ClientVersion.
                tResult = Content.Where((XLayer) => (XLayer.Resource is MapResources.MapResource.ResourceViewModel.IMSMapServiceLayerResource) && (((MapResources.MapResource.ResourceViewModel.IMSMapServiceLayerResource)XLayer.Resource).Url == pLayer.Url) && (((MapResources.MapResource.ResourceViewModel.IMSMapServiceLayerResource)XLayer.Resource).ServiceName == pLayer.ServiceName) && (((MapResources.MapResource.ResourceViewModel.IMSMapServiceLayerResource)XLayer.Resource).ClientVersion == pLayer.ClientVersion)).ToArray();
            }
            else if (Resource is MapResources.MapResource.ResourceViewModel.WMSMapServiceLayerResource)
            {
                var pLayer = (MapResources.MapResource.ResourceViewModel.WMSMapServiceLayerResource)Resource;
                // WMS resources match on Url and ImageFormat.
                tResult = Content.Where((XLayer) => (XLayer.Resource is MapResources.MapResource.ResourceViewModel.WMSMapServiceLayerResource) && (((MapResources.MapResource.ResourceViewModel.WMSMapServiceLayerResource)XLayer.Resource).Url == pLayer.Url) && (((MapResources.MapResource.ResourceViewModel.WMSMapServiceLayerResource)XLayer.Resource).ImageFormat == pLayer.ImageFormat)).ToArray();
            }
            else if (Resource is MapResources.MapResource.ResourceViewModel.MarMapServiceLayerResource)
            {
                var pLayer = (MapResources.MapResource.ResourceViewModel.MarMapServiceLayerResource)Resource;
                // Mar resources match on Url and the Extended value.
                tResult = Content.Where((XLayer) => (XLayer.Resource is MapResources.MapResource.ResourceViewModel.MarMapServiceLayerResource) && (((MapResources.MapResource.ResourceViewModel.MarMapServiceLayerResource)XLayer.Resource).Url == pLayer.Url) && (((MapResources.MapResource.ResourceViewModel.MarMapServiceLayerResource)XLayer.Resource).Extended == pLayer.Extended)).ToArray();
            }
            else;

            if (tResult.Length != 0)
            {
                // There is at most one match, because AddResource refuses duplicates.
                return tResult[0].ID;
            }
            else
            {
                return -1;
            }
        }
    }
}
