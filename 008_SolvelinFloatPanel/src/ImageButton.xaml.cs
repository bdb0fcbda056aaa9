/*
 * A Button that shows a single bitmap, loaded from a URI, filling a fixed-size face that is 20 by
 * 20 unless another size is given.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Media.Imaging;

namespace Solvelin.FloatPanel
{
    /// <summary>
    /// Interaktionslogik für ImageButton
    /// </summary>
    /// 
    public class ImageButton : Button
    {
        public ImageButton(string ImageUri)
            : this(ImageUri, 20, 20)
        {
        }

        public ImageButton(string ImageUri, double Width, double Height)
        {
            this.Width = Width;
            this.Height = Height;

            //Image-Element을 사용하는 경우
            BitmapImage iSource = new BitmapImage();
            iSource.BeginInit();
            // UriSource can only be set between BeginInit and EndInit. The Uri constructor needs
            // an absolute URI such as a pack URI and throws on a relative string.
            iSource.UriSource = new Uri(ImageUri);
            iSource.EndInit();
            Image iSubject = new Image();
            // Fill stretches the image to the button's size and ignores its aspect ratio.
            iSubject.Stretch = Stretch.Fill;
            iSubject.Source = iSource;

            Content = iSubject;
        }

    }
}
