/*
 * Settings that stay fixed for a service; the loaders read its URL, layer list, image format and
 * WKID.
 */
namespace Solvelin.WebGIS.Presentation.ImageSupport.MapImages
{
   public class MapImageBasicSettings
   {
      #region Properties

      public string MapServiceUrl { get; set; }

      public string[] VisibleLayers { get; set; }

      public string Version { get; set; }

      public string ImageFormat { get; set; }

      public int WKID { get; set; }

      public double Opacity { get; set; }
      #endregion
   }
}
