/*
 * Checks the world file written for an exported map image and the page picker's lookup of a
 * standard page.
 */
using System.Linq;
using ApplicationBase.Presentation;
using Solvelin.WebGIS.Kernel.GeoRef;
using Solvelin.WebGIS.Presentation.PresentationSupport;
using Xunit;

namespace Mapomat.Tests.Presentation
{
    public class PresentationTests
    {
        [Fact]
        public void ExportedImageWorldFile_HoldsTheCentreOfTheUpperLeftPixel()
        {
            // The export writes the map's upper-left corner and its resolution (map units a pixel).
            var world = new WorldFile(0.5, 0.5, 0, -741000, -1045000);

            // Half a pixel shifts the corner to the pixel centre: -741000 + 0.5/2 = -740999.75 and
            // -1045000 - 0.5/2 = -1045000.25.
            Assert.Equal("0.5\r\n0\r\n0\r\n-0.5\r\n-740999.75\r\n-1045000.25\r\n", world.ToString());
        }

        [Fact]
        public void PagePicker_FindsTheOfferedPageOfALayoutBySize()
        {
            var pages = PageInfo.StandardPages();
            var picker = new PageInfoPickerVM();
            picker.SetPageInfos(pages, pages[0]);

            picker.SetPageInfo(new PageInfo("A3", 420, 297));

            // A new PageInfo of the same size resolves to the offered instance, and the list keeps
            // its four pages.
            Assert.Same(pages[3], picker.CurrentPageInfo);
            Assert.Equal(4, picker.PageInfos.Count);
        }
    }
}
