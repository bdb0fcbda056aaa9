/*
 * A single legend entry that pairs a symbol image with its text label.
 */
using System.Windows.Media;

namespace Solvelin.WebGIS.Kernel.Map.Legend
{
    public  class LegendCategory
    {
        public ImageSource ImgSource { get; set; }

        public string Label { get; set; }
    }
}
