/*
 * Describes the page formats of the presentation module by name, width and height. Every paging
 * count is fixed at 1, so no paging move ever applies to a page format. StandardPages builds the
 * four formats the layout and image managers receive.
 */
using Solvelin.AppModules.Interfaces;

namespace ApplicationBase.Presentation
{
    /// <summary>
    /// A page size (millimetres) offered to the print layouts and the image export; one page each.
    /// </summary>
    public class PageInfo : IPageInfo
    {
        public string Name { get; private set; }
        public double Width { get; private set; }
        public double Height { get; private set; }
        public int CurrPage { get { return 1; } }
        public int CurrPageItems { get { return 1; } }
        public int ItemsPerPage { get { return 1; } }
        public int LastPage { get { return 1; } }
        public int TotalItems { get { return 1; } }

        public PageInfo(string cName, double cWidth, double cHeight)
        {
            Name = cName;
            Width = cWidth;
            Height = cHeight;
        }

        /// <summary>
        /// Portrait and landscape swap width and height. The caller takes element 0, A4 portrait,
        /// as the default page, so the order matters.
        /// </summary>
        public static PageInfo[] StandardPages()
        {
            return new[]
            {
                new PageInfo("A4 na výšku", 210, 297),
                new PageInfo("A4 na šířku", 297, 210),
                new PageInfo("A3 na výšku", 297, 420),
                new PageInfo("A3 na šířku", 420, 297),
            };
        }

        /// <summary>
        /// The name is what a list shows for the page when it has no item template.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
