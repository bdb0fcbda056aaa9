/*
 * Redraws a WPF layout onto one PDF page. Only elements whose Tag starts with "ex" take part:
 * GetChildren walks the visual tree and collects them, and RenderContent picks a drawing method
 * for each. Borders become vector rectangles, text blocks become PDF text, bitmap images are
 * embedded, and everything else, or any element tagged "exo", is rasterized from a snapshot of the
 * whole layout. Positions come from each element's transform to the layout root, converted from
 * pixels to millimetres through ScreenInfo, and truncated to whole pixels first.
 */
using Solvelin.WebGIS.Presentation.Support;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Solvelin.WebGIS.Presentation.Export
{
    public class PdfPage
    {
        PdfSharp.Pdf.PdfPage _Page;
        XPdfFontOptions _Options;
        XGraphics _Gfx;
        /// <summary>
        /// At 96 dpi one WPF unit is one bitmap pixel, so snapshot pixels line up with ActualWidth,
        /// ActualHeight and transformed positions.
        /// </summary>
        readonly int _Res = 96;
        /// <summary>
        /// Elements tagged with this value are drawn as one raster, and their descendants are not
        /// collected.
        /// </summary>
        readonly string _Exo = "exo";
        /// <summary>
        /// Any tag starting with "ex", in any case, opts an element into export, for example
        /// "Export", "ex" or "exo".
        /// </summary>
        Regex _ExportPattern = new Regex("^ex.*", RegexOptions.IgnoreCase);

        public PdfPage(PdfSharp.Pdf.PdfPage Page, XPdfFontOptions Options)
        {
            _Page = Page;
            _Options = Options;
            _Gfx = XGraphics.FromPdfPage(Page);
        }

        internal void RenderContent(FrameworkElement gLayout)
        {
            if (gLayout == null)
                return;

            IList<DependencyObject> pChildren = new List<DependencyObject>();
            GetChildren(gLayout, pChildren);
            foreach (DependencyObject item in pChildren)
            {
                // The "exo" test comes first so a tagged Border, TextBlock or Image is rasterized
                // instead of drawn as vectors; the Tag is never null here because GetChildren
                // collects only elements with a Tag.
                if (item is FrameworkElement && ((FrameworkElement)item).Tag.ToString().Equals(_Exo, StringComparison.InvariantCultureIgnoreCase))
                {
                    RenderObject((FrameworkElement)item, gLayout);
                }
                else if (item is Border)
                {
                    RenderBorder((Border)item, gLayout);
                }
                else if (item is TextBlock)
                {
                    RenderTextBlock((TextBlock)item, gLayout);
                }
                else if (item is Image)
                {
                    RenderImage((Image)item, gLayout);
                }
                else
                {
                    // The cast holds because GetChildren adds nothing but FrameworkElement
                    // instances.
                    RenderObject((FrameworkElement)item, gLayout);
                }
            }

        }

        /// <summary>
        /// Only the bottom border thickness sets the pen width; a brush that is not a
        /// SolidColorBrush leaves the pen black.
        /// </summary>
        void RenderBorder(Border Input, FrameworkElement Root)
        {

            GeneralTransform pTrans = Input.TransformToVisual(Root);
            Point pPoint = pTrans.Transform(new Point(0, 0));
            XRect Rect = new XRect(
                XUnit.FromMillimeter(ScreenInfo.PixelsToMilimeters((int)pPoint.X)),
                XUnit.FromMillimeter(ScreenInfo.PixelsToMilimeters((int)pPoint.Y)),
                XUnit.FromMillimeter(ScreenInfo.PixelsToMilimeters((int)Input.ActualWidth)),
                XUnit.FromMillimeter(ScreenInfo.PixelsToMilimeters((int)Input.ActualHeight))
                );
            XPen Pen = new XPen(XColors.Black, XUnit.FromMillimeter(ScreenInfo.PixelsToMilimeters((int)Input.BorderThickness.Bottom)));
            if (Input.BorderBrush is SolidColorBrush)
            {
                SolidColorBrush pBrush = (SolidColorBrush)Input.BorderBrush;
                Pen.Color = XColor.FromArgb(pBrush.Color.A, pBrush.Color.R, pBrush.Color.G, pBrush.Color.B);
            }
            _Gfx.DrawRectangle(Pen, Rect);

        }
        void RenderTextBlock(TextBlock Input, FrameworkElement Root)
        {
            // Empty or whitespace-only text draws nothing.
            if (String.IsNullOrWhiteSpace(Input.Text))
                return;

            GeneralTransform pTrans = Input.TransformToVisual(Root);
            Point pPoint = pTrans.Transform(new Point(0, 0));

            // The WPF font size is treated as a length in pixels and converted to millimetres like
            // any other measure.
            XUnit pFontsize = XUnit.FromMillimeter(ScreenInfo.PixelsToMilimeters((int)Input.FontSize));
            XFontStyleEx pStyle = XFontStyleEx.Regular;
            // Any weight other than Normal counts as bold, so SemiBold gives Bold; Italic with a
            // bold weight gives BoldItalic, while Oblique stays Regular.
            if (Input.FontStyle == FontStyles.Italic && Input.FontWeight != FontWeights.Normal)
                pStyle = XFontStyleEx.BoldItalic;
            else
            {
                if (Input.FontStyle == FontStyles.Italic)
                    pStyle = XFontStyleEx.Italic;
                if (Input.FontWeight != FontWeights.Normal)
                    pStyle = XFontStyleEx.Bold;
            }
            XFont pFont = new XFont(Input.FontFamily.Source, pFontsize, pStyle, _Options);
            // PDFsharp places the string's baseline at this point, so y is moved down by one font
            // size from the element's top edge.
            var pPoint2 = new XPoint(XUnit.FromMillimeter(ScreenInfo.PixelsToMilimeters((int)pPoint.X)),
                XUnit.FromMillimeter(ScreenInfo.PixelsToMilimeters((int)pPoint.Y) + ScreenInfo.PixelsToMilimeters((int)Input.FontSize)));
            XBrush pBrush = XBrushes.Black;
            if (Input.Foreground is SolidColorBrush)
            {
                var pBrush2 = (SolidColorBrush)Input.Foreground;
                var solidc = pBrush2.Color;
                pBrush = new XSolidBrush(XColor.FromArgb(solidc.A, pBrush2.Color.R, pBrush2.Color.G, pBrush2.Color.B));
            }
            _Gfx.DrawString(Input.Text, pFont, pBrush, pPoint2);
        }
        /// <summary>
        /// Only BitmapImage sources are embedded directly as PNG; other sources, and any failure
        /// while copying or encoding, fall back to a rasterized crop of the layout.
        /// </summary>
        void RenderImage(Image Input, FrameworkElement Root)
        {
            try
            {

                if (Input.Source is BitmapImage)
                {

                    WriteableBitmap pBmp = new WriteableBitmap((BitmapSource)(Input.Source as BitmapImage));
                    var pImage = ToXImage(pBmp);
                    DrawXImage(Input, Root, pImage);
                }
                else
                {
                    RenderObject(Input, Root);
                }
            }
            catch (Exception)
            {
                RenderObject(Input, Root);
            }
        }
        /// <summary>
        /// The whole root is rendered, then the element's rectangle is cut out: an element at (40,
        /// 60) of size 200 by 100 takes pixels 40..239 by 60..159 and is drawn at the same place on
        /// the page.
        /// </summary>
        void RenderObject(FrameworkElement Input, FrameworkElement Root)
        {
            RenderTargetBitmap Target = new RenderTargetBitmap((int)Root.ActualWidth, (int)Root.ActualHeight, _Res, _Res, PixelFormats.Pbgra32);
            Target.Render(Root);

            JpegBitmapEncoder pBitmapEncoder = new JpegBitmapEncoder();
            pBitmapEncoder.Frames.Add(BitmapFrame.Create(Target));

            // The element's rectangle gets its own area of the rendered layout.
            Point pPoint = Input.TransformToVisual(Root).Transform(new Point(0, 0));
            var pImage = ToXImage(new CroppedBitmap(Target, new Int32Rect((int)pPoint.X, (int)pPoint.Y, (int)Input.ActualWidth, (int)Input.ActualHeight)));
            DrawXImage(Input, Root, pImage);
        }
        /// <summary>
        /// Draws the snapshot of the entire root, scaled into the input element's rectangle.
        /// </summary>
        void RenderObjectAsBitmap(FrameworkElement Input, FrameworkElement Root)
        {
            RenderTargetBitmap Target = new RenderTargetBitmap((int)Root.ActualWidth, (int)Root.ActualHeight, _Res, _Res, PixelFormats.Pbgra32);
            Target.Render(Root);

            BmpBitmapEncoder pBitmapEncoder = new BmpBitmapEncoder();
            pBitmapEncoder.Frames.Add(BitmapFrame.Create(Target));

            var pImage = ToXImage(Target);
            DrawXImage(Input, Root, pImage);
        }
        /// <summary>
        /// The image is stretched to the element's rectangle on the page, whatever its pixel size.
        /// </summary>
        void DrawXImage(FrameworkElement Input, FrameworkElement Root, XImage Image)
        {
            GeneralTransform pTrans = Input.TransformToVisual(Root);
            Point pPoint = pTrans.Transform(new Point(0, 0));
            XRect pRect = new XRect(
                XUnit.FromMillimeter(ScreenInfo.PixelsToMilimeters((int)pPoint.X)),
                XUnit.FromMillimeter(ScreenInfo.PixelsToMilimeters((int)pPoint.Y)),
                XUnit.FromMillimeter(ScreenInfo.PixelsToMilimeters((int)Input.ActualWidth)),
                XUnit.FromMillimeter(ScreenInfo.PixelsToMilimeters((int)Input.ActualHeight))
                );
            _Gfx.DrawImage(Image, pRect);
        }

        /// <summary>
        /// PDFsharp 6 takes a WPF bitmap as a PNG stream.
        /// </summary>
        static XImage ToXImage(BitmapSource Source)
        {
            var pEncoder = new PngBitmapEncoder();
            pEncoder.Frames.Add(BitmapFrame.Create(Source));
            var pStream = new System.IO.MemoryStream();
            pEncoder.Save(pStream);
            // Rewound so that XImage reads the PNG from its first byte.
            pStream.Position = 0;
            return XImage.FromStream(pStream);
        }

        /// <summary>
        /// Depth-first, in visual order, so later siblings are drawn over earlier ones. A tagged
        /// but hidden element is not collected, yet its children are still searched; a collected
        /// element tagged other than "exo" is also searched, so a tagged parent and its tagged
        /// children are drawn separately.
        /// </summary>
        void GetChildren(DependencyObject FE, IList<DependencyObject> Objects)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(FE); i++)
            {
                var pChild = VisualTreeHelper.GetChild(FE, i);
                bool pCanStepIn = true;
                if (pChild is FrameworkElement)
                {
                    FrameworkElement gFE = (FrameworkElement)pChild;
                    if (gFE.Tag != null && gFE.Visibility == Visibility.Visible && _ExportPattern.IsMatch(gFE.Tag.ToString()))
                    {
                        Objects.Add(pChild);
                        if (gFE.Tag.ToString().Equals(_Exo, StringComparison.InvariantCultureIgnoreCase))
                        {
                            pCanStepIn = false;
                        }
                    }
                }
                if (pCanStepIn)
                    GetChildren(pChild, Objects);
            }
        }
    }
}
