using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.Interfaces;

namespace Solvelin.WebGIS.Kernel.Map.LayerManager
{
    /// <summary>
    /// 安全圖層定義
    /// </summary>
    public class SecuredLayerDef
    {
        /// <summary>
        /// 伺服器編號
        /// </summary>
        public int ServerID { set; get; }

        /// <summary>
        /// 安全圖層群
        /// </summary>
        public ISecuredLayerProxy Layer { set; get; }


        /// <summary>
        /// 以伺服器編號 建立圖層的連結
        /// </summary>
        /// <param name="Layer">圖層</param>
        /// <param name="ServerID">伺服器編號</param>
        public SecuredLayerDef(ISecuredLayerProxy Layer, int ServerID)
        {
            this.ServerID  = ServerID ;
            this.Layer = Layer;
        }
    }
}
