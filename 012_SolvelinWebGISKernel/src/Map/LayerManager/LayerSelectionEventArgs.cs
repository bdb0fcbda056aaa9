using Solvelin.WPFTools  ;
using Solvelin.WebGIS.Kernel.Map.LayerProxy ;

namespace Solvelin.WebGIS.Kernel.Map.LayerManager
{
   /// <summary>
   /// 選取圖層的事件
   /// </summary>
    public class LayerSelectionEventArgs : ViewModelBase
    {
       /// <summary>
       /// 事件發生時的圖層
       /// </summary>
      public MapLayerProxy Layer { set; get; }


    }
}
