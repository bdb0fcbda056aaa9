/*
 * Extent and pixel size for a single load, passed anew on each Load call.
 */
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Presentation.ImageSupport.MapImages
{
   public class MapImageVariableSettings
   {
      #region Properties
      public Envelope Extent { get; set; }

      public int Width { get; set; }

      public int Height { get; set; }
      #endregion
   }
}
