using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel ;

namespace Solvelin.WebGIS.Kernel.Project
{
    /// <summary>
    /// 資源清單紀錄
    /// </summary>
    public struct XResourceInfo
    {
        /// <summary>
        /// 資源定義
        /// </summary>
        /// <value></value>
        public BasicMapResource Resource { get; set; }

        /// <summary>
        /// 陣列代號
        /// </summary>
        /// <value></value>
        public int ID { get; set; }

        
      
 
    }

    
}
