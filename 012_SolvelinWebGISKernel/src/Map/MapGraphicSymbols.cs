/*
 * Creates shared default symbols for drawn graphics and for info graphics, once, in a static
 * constructor, like MapToolsSymbols.
 */
using Color = System.Windows.Media.Color;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Symbols;

namespace Solvelin.WebGIS.Kernel.Map
{
    public class MapGraphicSymbols
    {
        /// <summary>
        /// ARGB colours: drawn graphics get opaque red lines and borders, info graphics opaque blue
        /// ones.
        /// </summary>
        static Color DrawLineColor = Color.FromArgb(0xFF, 0xFF, 0x00, 0x00);
        /// <summary>
        /// The fill colours use alpha 0x44 (68 of 255, about 27% opaque), so the map shows through
        /// filled areas.
        /// </summary>
        static Color DrawFillColor = Color.FromArgb(0x44, 0xFF, 0x00, 0x00);
        static Color InfoLineColor = Color.FromArgb(0xFF, 0x00, 0x00, 0xFF);
        static Color InfoFillColor = Color.FromArgb(0x44, 0x00, 0x00, 0xFF);

        internal static MarkerSymbol DefaultMarkerSymbol { get; private set; }
        internal static LineSymbol DefaultLineSymbol { get; private set; }
        internal static FillSymbol DefaultFillSymbol { get; private set; }
        internal static MarkerSymbol InfoMarkerSymbol { get; private set; }
        internal static LineSymbol InfoLineSymbol { get; private set; }
        internal static FillSymbol InfoFillSymbol { get; private set; }

        /// <summary>
        /// Runs once, before the first use of any member, so every caller gets the same symbol
        /// objects. A change made to one of them, such as its brush, applies to every graphic
        /// holding that symbol.
        /// </summary>
        static MapGraphicSymbols()
        {
            // Markers are size 10 (a circle for drawing, a cross for info); lines and polygon
            // borders are 2 wide.
            DefaultMarkerSymbol = new SimpleMarkerSymbol { Color = new SolidColorBrush(DrawLineColor), Size = 10, Style = SimpleMarkerSymbol.SimpleMarkerStyle.Circle };
            DefaultLineSymbol = new SimpleLineSymbol { Color = new SolidColorBrush(DrawLineColor), Width = 2 };
            DefaultFillSymbol = new SimpleFillSymbol { Fill = new SolidColorBrush(DrawFillColor), BorderBrush = new SolidColorBrush(DrawLineColor), BorderThickness = 2 };
            InfoMarkerSymbol = new SimpleMarkerSymbol { Color = new SolidColorBrush(InfoLineColor), Size = 10, Style = SimpleMarkerSymbol.SimpleMarkerStyle.Cross };
            InfoLineSymbol = new SimpleLineSymbol { Color = new SolidColorBrush(InfoLineColor), Width = 2 };
            InfoFillSymbol = new SimpleFillSymbol { Fill = new SolidColorBrush(InfoFillColor), BorderBrush = new SolidColorBrush(InfoLineColor), BorderThickness = 2 };
        }

        /// <summary>
        /// The default symbol for the kind of the geometry.
        /// </summary>
        internal static Symbol GetDrawSymbol(Geometry Geometry)
        {
            // Envelopes count as areas and get the fill symbol. Anything that is not a polyline,
            // including MapPoint, MultiPoint and a null geometry, gets the marker symbol.
            if (Geometry is Polygon || Geometry is Envelope)
                return DefaultFillSymbol;
            if (Geometry is Polyline)
                return DefaultLineSymbol;
            return DefaultMarkerSymbol;
        }
    }
}
