/*
 * Binds a MapImage to an AGSImageLoader and routes the loader's finish event into the base
 * handler.
 */
using Solvelin.WebGIS.Presentation.ImageSupport.ImageLoaders;

namespace Solvelin.WebGIS.Presentation.ImageSupport.MapImages
{
   class AGSMapImage: MapImage
   {
      #region CTOR
      public AGSMapImage(MapImageBasicSettings gBaseSettings)
         : base(gBaseSettings)
      {
         ImageLoader = new AGSImageLoader();
         ImageLoader.OnFinish += Loader_OnFinish;
      }
      #endregion
   }
}
