using Solvelin.WebGIS.Presentation.GeorefImage;
using Solvelin.WebGIS.Presentation.Layouts;

namespace Solvelin.WebGIS.Presentation
{
    /// <summary>
    /// The presentation tools: print layouts to PDF and the georeferenced image export.
    /// </summary>
    public class PresentationManagerVM : WPFTools.ViewModelBase
    {
        public LayoutManagerVM LayoutManager { get; private set; }
        public GeorefImageManagerVM GeorefImageManager { get; private set; }

        public PresentationManagerVM()
        {
            LayoutManager = new LayoutManagerVM();
            GeorefImageManager = new GeorefImageManagerVM();
        }
    }
}
