/*
 * Supplies the JPEG label, a dialog filter accepting both .jpg and .jpeg, the .jgw world-file
 * filter, and a JPEG encoder.
 */
using System.Windows.Media.Imaging;

namespace Solvelin.WebGIS.Presentation.GeorefImage
{
   public class ImageFormatJpeg : ImageFormatBase
   {
      public ImageFormatJpeg()
      {
         this.Description = "JPG";
         this.FilterDef = "JPG |*.jpg;*.jpeg";
         this.FilterDefG = "JPG world file|*.jgw";
      }

      protected override BitmapEncoder GetEncoder()
      {
         return new JpegBitmapEncoder();
      }
   }
}
