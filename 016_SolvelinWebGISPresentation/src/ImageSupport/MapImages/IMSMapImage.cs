/*
 * Binds a MapImage to an IMSImageLoader and routes the loader's finish event into the base
 * handler.
 */
using Solvelin.WebGIS.Presentation.ImageSupport.ImageLoaders;

namespace Solvelin.WebGIS.Presentation.ImageSupport.MapImages
{
   class IMSMapImage: MapImage
   {
      #region CTOR
      public IMSMapImage(MapImageBasicSettings gBaseSettings)
         : base(gBaseSettings)
      {
         ImageLoader = new IMSImageLoader();
         ImageLoader.OnFinish += Loader_OnFinish;
      }
      #endregion
   }
}
