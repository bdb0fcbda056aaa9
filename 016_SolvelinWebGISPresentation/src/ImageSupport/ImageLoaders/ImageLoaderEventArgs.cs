/*
 * Carries one load's outcome to listeners: the bitmap, or null on failure or timeout.
 */
using System;
using System.Windows.Media.Imaging;

namespace Solvelin.WebGIS.Presentation.ImageSupport.ImageLoaders
{
   public class ImageLoaderEventArgs: EventArgs
   {
      public string Message { get; set; }

      public BitmapImage CustomImage { get; set; }
   }
}
