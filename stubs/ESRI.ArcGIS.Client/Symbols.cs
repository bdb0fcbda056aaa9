// Stand-in for ESRI.ArcGIS.Client.Symbols (ArcGIS Runtime SDK for WPF, not served by any registry):
// symbols as plain data holding WPF brushes and images; nothing renders them.
using System.Windows.Media;

namespace ESRI.ArcGIS.Client.Symbols
{
    public class Symbol
    {
    }

    public class MarkerSymbol : Symbol
    {
    }

    public class LineSymbol : Symbol
    {
    }

    public class FillSymbol : Symbol
    {
    }

    public class SimpleMarkerSymbol : MarkerSymbol
    {
        /// <summary>In the member order of the project's own SimpleMarkerStyle, which is cast to it.</summary>
        public enum SimpleMarkerStyle
        {
            Circle,
            Square,
            Cross,
            Diamond,
            Triangle
        }

        public SimpleMarkerSymbol()
        {
            Size = 10;
        }

        public double Angle { get; set; }
        public Brush Color { get; set; }
        public double Size { get; set; }
        public SimpleMarkerStyle Style { get; set; }
    }

    public class SimpleLineSymbol : LineSymbol
    {
        /// <summary>In the member order of the project's own SimpleLineStyle, which is cast to it.</summary>
        public enum LineStyle
        {
            Dash,
            DashDot,
            DashDotDot,
            Dot,
            Null,
            Solid
        }

        public SimpleLineSymbol()
        {
            Width = 1;
            Style = LineStyle.Solid;
        }

        public Brush Color { get; set; }
        public LineStyle Style { get; set; }
        public double Width { get; set; }
    }

    public class SimpleFillSymbol : FillSymbol
    {
        public Brush BorderBrush { get; set; }
        public double BorderThickness { get; set; }
        public Brush Fill { get; set; }
    }

    public class PictureMarkerSymbol : MarkerSymbol
    {
        public double Height { get; set; }
        public double Width { get; set; }
        public double OffsetX { get; set; }
        public double OffsetY { get; set; }
        public ImageSource Source { get; set; }
    }
}
