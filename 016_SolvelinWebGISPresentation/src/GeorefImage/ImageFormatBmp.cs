/*
 * Supplies the BMP label, dialog filters for the image and its .bpw world file, and a BMP encoder
 * to ImageFormatBase.
 */
using System.Windows.Media.Imaging;

namespace Solvelin.WebGIS.Presentation.GeorefImage
{
   public class ImageFormatBmp : ImageFormatBase
   {
      public ImageFormatBmp()
      {
         this.Description = "BMP";
         this.FilterDef = "BMP |*.bmp";
         this.FilterDefG = "BMP world file|*.bpw";
      }

      protected override BitmapEncoder GetEncoder()
      {
         return new BmpBitmapEncoder();
      }
   }
}
