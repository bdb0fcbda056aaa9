/*
 * Supplies the PNG label, dialog filters for the image and its .pgw world file, and a PNG encoder
 * to ImageFormatBase.
 */
using System.Windows.Media.Imaging;

namespace Solvelin.WebGIS.Presentation.GeorefImage
{
   public class ImageFormatPng : ImageFormatBase
   {
      public ImageFormatPng()
      {
         this.Description = "PNG";
         this.FilterDef = "PNG |*.png";
         this.FilterDefG = "PNG world file|*.pgw";
      }

      protected override BitmapEncoder GetEncoder()
      {
         return new PngBitmapEncoder();
      }
   }
}
