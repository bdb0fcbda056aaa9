/*
 * Base for the export image formats: a subclass supplies the bitmap encoder and the dialog
 * filters, and RenderObject turns a WPF element into encoded bytes with that encoder.
 */
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Solvelin.WebGIS.Presentation.GeorefImage
{
    public abstract class ImageFormatBase
    {
        public string Description { get; protected set; }
        /// <summary>
        /// FilterDef is offered when saving the image, FilterDefG when saving the world file alone.
        /// </summary>
        public string FilterDef { get; protected set; }
        public string FilterDefG { get; protected set; }

        internal byte[] RenderObject(FrameworkElement Input)
        {
            int pRes = 96;
            // At 96 dpi the bitmap is exactly ActualWidth by ActualHeight pixels, truncated to
            // whole numbers.
            RenderTargetBitmap Target = new RenderTargetBitmap((int)Input.ActualWidth, (int)Input.ActualHeight, pRes, pRes, PixelFormats.Pbgra32);
            Target.Render(Input);

            var pFrame = BitmapFrame.Create(Target);
            var pBitmapEncoder = GetEncoder();
            pBitmapEncoder.Frames.Add(pFrame);

            byte[] pOut;
            using (var stream = new MemoryStream())
            {
                    pBitmapEncoder.Save(stream);
                    pOut = stream.ToArray();
            }
            return pOut;
        }


        protected abstract BitmapEncoder GetEncoder();
    }
}
