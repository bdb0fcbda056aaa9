/*
 * Builds an ArcGIS Server export URL from the fixed and per-request settings and hands it to the
 * callback synchronously, before CreateUrl returns. The query always asks for a transparent image
 * in the configured spatial reference.
 */
using System;
using Solvelin.WebGIS.Presentation.ImageSupport.MapImages;

namespace Solvelin.WebGIS.Presentation.ImageSupport.ImageLoaders
{
   public class AGSImageLoader: ImageLoader
   {
      protected override void CreateUrl(MapImageBasicSettings BaseSettings, MapImageVariableSettings VarSettings, Action<string> OnUrlCreated)
      {
         var Url = string.Format("{0}/export?{1}transparent=true&f=image&imageSR={2}&{3}&{4}",
                                  BaseSettings.MapServiceUrl,
                                  CreateFormat(BaseSettings),
                                  BaseSettings.WKID,
                                  CreateSize(VarSettings),
                                  CreateBoundingBox(VarSettings)
                                  );
         if (OnUrlCreated != null)
            OnUrlCreated(Url);
      }

      private string CreateFormat(MapImageBasicSettings BaseSettings)
      {
         // A null or blank format leaves the parameter out, and the trailing ampersand is part of
         // the fragment, so the URL never gets a doubled "&".
         if (string.IsNullOrWhiteSpace(BaseSettings.ImageFormat))
            return string.Empty;
         return string.Format("format={0}&", BaseSettings.ImageFormat);
      }

      private string CreateBoundingBox(MapImageVariableSettings VarSettings)
      {
         // %2C is an encoded comma between the values. Replace turns culture decimal commas into
         // dots: with XMin 10.5 under a comma culture, "10,5" becomes "10.5". The literal %2C text
         // contains no comma, so it is not touched.
         return string.Format("bbox={0}%2C{1}%2C{2}%2C{3}", 
            VarSettings.Extent.XMin,
            VarSettings.Extent.YMin,
            VarSettings.Extent.XMax,
            VarSettings.Extent.YMax).Replace(',', '.');
      }

      private string CreateSize(MapImageVariableSettings VarSettings)
      {
         // Width and height are integers, so no decimal-separator fix is needed here.
         return string.Format("size={0}%2C{1}", VarSettings.Width, VarSettings.Height);
      }
   }
}
