/*
 * Keeps a static registry that ties secured layer proxies to a server ID, so a token refreshed for
 * a server reaches every layer on it. SetMapServerManager has to be called first; until then no
 * token is fetched and nothing is registered. CheckLayerToken asks the server manager for a token
 * by the layer's Url, stores it on the layer and registers the layer. The server manager's
 * TokenUpdated event then pushes each new token to all layers with that server ID. Layers leave
 * the registry when the map manager reports them removed or when a refresh replaces them.
 */
using System.Collections.Generic;
using System.Linq;
using Solvelin.WebGIS.Kernel.Interfaces;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;

namespace Solvelin.WebGIS.Kernel.Map.LayerManager
{
    /// <summary>
    /// 圖層生命週期管理器
    /// </summary>
    public static class LayerLifeTimeManager
    {
       /// <summary>
       /// Null until SetMapServerManager is called, and every token lookup checks it first.
       /// </summary>
       private   static  IMapServerManager  MapServerManager { set; get; }


        /// <summary>
        /// 需要安全的圖層群?
        /// </summary>
       private static List<SecuredLayerDef> SecuredLayers = new List<SecuredLayerDef>();

        /// <summary>
        /// 創立圖層組
        /// </summary>
        /// <param name="cMapLayerProxies">組成圖層群集合</param>
        /// <returns>圖層初始器</returns>
        internal static LayerInitGroup CreateLayerInitGroup(IList<MapLayerProxy> cMapLayerProxies)
        {
        
            // 更新每層的 Token
            if (MapServerManager != null)
            {
                // Tokens are set before the group is built, so each secured layer starts
                // initializing with a current token.
                foreach (MapLayerProxy x in cMapLayerProxies)
                {
                    // 如果是套接圖層才更新 Token
                    CheckLayerToken(x) ;
                }
            }

            return new LayerInitGroup(cMapLayerProxies);
        }

        /// <summary>
        /// 檢查圖層是否含 Token，有則進行 Token 更新
        /// </summary>
        /// <param name="LayerProxy">圖層 Proxy</param>
        internal static void CheckLayerToken(MapLayerProxy LayerProxy)
        {
            //如果是套接圖層才更新 Token
            if (MapServerManager != null && LayerProxy is ISecuredLayerProxy)
            {
                ISecuredLayerProxy cLayer = (ISecuredLayerProxy)LayerProxy;

                string cToken;
                int cServerID;
                // Both the token and the server ID come from the server manager for the layer's
                // Url; a null token leaves the layer untouched and unregistered.
                MapServerManager.GetMapServiceToken(cLayer.Url, out cToken, out cServerID);
                if (cToken != null)
                {
                    cLayer.Token = cToken;

                    // 註冊圖層到生命週期管理器中
                    RegisterLayer(cLayer, cServerID);
                }
            }
        }


        /// <summary>
        /// 註冊圖層
        /// </summary>
        /// <param name="cLayer">安全定義圖層</param>
        /// <param name="cServerID">對應服務 ID</param>
        internal static void RegisterLayer(ISecuredLayerProxy cLayer, int cServerID)
        {
            // Interface references compare by reference, so a proxy registered twice is not
            // duplicated and keeps its first server ID.
            SecuredLayerDef cSecuredLayerDef = SecuredLayers.FirstOrDefault(x => x.Layer == cLayer );
            if (cSecuredLayerDef == null) 
            {
               SecuredLayers .Add(new SecuredLayerDef ( cLayer,cServerID ));
            }

        }

        /// <summary>
        /// 取消註冊圖層
        /// </summary>
        /// <param name="Layer">圖層</param>
        internal static void UnregisterLayer(ISecuredLayerProxy Layer)
        {
            // ToArray takes a snapshot so entries can be removed from SecuredLayers while
            // iterating; every entry for the layer is removed.
            foreach (SecuredLayerDef cSecuredLayerDef in SecuredLayers.Where(x => x.Layer == Layer).ToArray())
            {
                SecuredLayers.Remove(cSecuredLayerDef);
            }
        }


        /// <summary>
        /// 更新安全圖層 Token
        /// </summary>
        /// <param name="ServerID">伺服器編號</param>
        /// <param name="Token">Token</param>
        private static void RefreshLayersToken(int ServerID, string Token)
        {
            // Example: with layers A and B on server 3 and layer C on server 5, a token update for
            // server 3 changes A and B only.
            foreach (SecuredLayerDef x in SecuredLayers.Where(x => x.ServerID == ServerID))
            {
                x.Layer.Token = Token;
            }
        }


        /// <summary>
        /// 設置地圖管理器
        /// </summary>
        /// <param name="MapServerManager">圖層管理器</param>
        public static void SetMapServerManager(IMapServerManager MapServerManager)
        {

            if (LayerLifeTimeManager.MapServerManager != null)
            {
                // Detaching from the previous manager first means the handler stops running for a
                // replaced manager, and setting the same manager again leaves a single
                // subscription.
                LayerLifeTimeManager.MapServerManager.TokenUpdated -= MapServerManager_TokenUpdated;
            }
            LayerLifeTimeManager.MapServerManager = MapServerManager;
            LayerLifeTimeManager.MapServerManager.TokenUpdated += MapServerManager_TokenUpdated;
        }


        /// <summary>
        /// 當 Token 更新時
        /// </summary>
        /// <param name="sender">發送者</param>
        /// <param name="e">傳遞的事件參數 MapServiceManagerTokenEventArgs</param>
        static void MapServerManager_TokenUpdated(object sender, MapServerManagerTokenEventArgs e)
        {
            RefreshLayersToken(e.ServerID, e.Token);

        }


        public static void SetMapManager(Solvelin.WebGIS.Kernel.MapManagement.MapManager MapManager)
        {
            // Uses the same swap pattern as SetMapServerManager: the old map manager's removal
            // event is detached before the new one is attached.
            if (LayerLifeTimeManager.MapManager  != null)
            {
                LayerLifeTimeManager.MapManager.OnLayerRemoved -= MapManager_OnLayerRemoved ;
            }
            LayerLifeTimeManager.MapManager = MapManager;
            LayerLifeTimeManager.MapManager.OnLayerRemoved  += MapManager_OnLayerRemoved;
        }

        private static Solvelin.WebGIS.Kernel.MapManagement.MapManager MapManager { set; get; }


        private static void MapManager_OnLayerRemoved(object sender, MapManagement.MapManagerMapLayerEventArgs e)
        {
            // Only secured proxies can be in the registry, so other removed layers are ignored.
            if (e.TargetMapLayerProxy is ISecuredLayerProxy)
            {
                UnregisterLayer((ISecuredLayerProxy)e.TargetMapLayerProxy);
            }
        }



    }
}
