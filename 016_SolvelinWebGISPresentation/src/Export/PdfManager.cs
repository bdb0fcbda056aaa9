/*
 * Builds a PDF with one page per layout of a LayoutManagerVM. Each page is sized from the layout's
 * PageInfo in millimetres, and its visual tree is drawn by the project's PdfPage. The document and
 * font options are kept in fields so that AddPage, called once per layout, can reach them; they
 * are recreated on each CreatePdf call.
 */
using Solvelin.WebGIS.Presentation.Layouts;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using System.Windows;

namespace Solvelin.WebGIS.Presentation.Export
{
    public class PdfManager
    {
        PdfDocument _Document;
        XPdfFontOptions _Options;

        static PdfManager()
        {
            // PDFsharp 6 finds the Windows fonts only when asked to.
            if (System.OperatingSystem.IsWindows())
                PdfSharp.Fonts.GlobalFontSettings.UseWindowsFontsUnderWindows = true;
        }

        /// <summary>
        /// Creates pdf document from rendered layout
        /// </summary>
        public PdfDocument CreatePdf(LayoutManagerVM LayoutManager)
        {
            // With no layouts no document is created and the caller gets null.
            if (LayoutManager.Layouts.Count == 0)
                return null;
            _Document = new PdfDocument();
            // One option set, Unicode encoding with default embedding, is shared by the fonts of
            // every page.
            _Options = new XPdfFontOptions(PdfFontEncoding.Unicode, PdfFontEmbedding.Default);


            foreach (Layout gLayout in LayoutManager.Layouts)
            {
                AddPage(gLayout);
            }

            return _Document;
        }

        /// <summary>
        /// Adds a new page from layout
        /// </summary>
        void AddPage(Layout gLayout)
        {
            var pPage = _Document.AddPage();
            // PageInfo is in millimetres, so a layout of 210 by 297 gives a page of that size in
            // points.
            pPage.Width = XUnit.FromMillimeter(gLayout.PageInfo.Width);
            pPage.Height = XUnit.FromMillimeter(gLayout.PageInfo.Height);
            // Inside this namespace PdfPage names the project's renderer, which wraps the PDFsharp
            // page created above.
            PdfPage page = new PdfPage(pPage, _Options);
            page.RenderContent(gLayout.LayoutTemplateView);
        }
    }
}
