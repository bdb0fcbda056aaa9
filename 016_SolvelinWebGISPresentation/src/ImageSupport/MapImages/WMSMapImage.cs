/*
 * Binds a MapImage to a WMSImageLoader and routes the loader's finish event into the base handler.
 */
using Solvelin.WebGIS.Presentation.ImageSupport.ImageLoaders;

namespace Solvelin.WebGIS.Presentation.ImageSupport.MapImages
{
   class WMSMapImage : MapImage
   {
      #region CTOR
      public WMSMapImage(MapImageBasicSettings gBaseSettings)
         : base(gBaseSettings)
      {
         ImageLoader = new WMSImageLoader();
         ImageLoader.OnFinish += Loader_OnFinish;
      }
      #endregion
   }
}
