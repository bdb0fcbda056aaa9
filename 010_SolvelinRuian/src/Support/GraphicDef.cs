/*
 * Settable holder of display parameters (colors, point size, line width, marker angle and styles)
 * for IGraphicDisplayParams, with no validation or defaults.
 */
using Solvelin.WebGIS.Kernel.Interfaces;
using System.Windows.Media;

namespace Solvelin.Ruian.Support
{
    public class GraphicDef : IGraphicDisplayParams
    {
        public Color BoundaryColor
        {
            get;
            set;
        }

        public Color FillColor
        {
            get;
            set;
        }

        public int PointSize
        {
            get;
            set;
        }

        public int LineWidth
        {
            get;
            set;
        }

        /// <summary>
        /// Stored exactly as given; no unit or range is enforced here.
        /// </summary>
        public double MarkerAngle
        {
            get;
            set;
        }

        public SimpleMarkerStyle MarkerStyle
        {
            get;
            set;
        }

        public SimpleLineStyle LineStyle
        {
            get;
            set;
        }
    }
}
