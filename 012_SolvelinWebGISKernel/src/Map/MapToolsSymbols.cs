/*
 * Creates shared default marker, line and fill symbols for map tools, once, in a static
 * constructor, from one pair of colours.
 */
using System.Windows.Media;
using ESRI.ArcGIS.Client.Symbols;

namespace Solvelin.WebGIS.Kernel.Map
{
    public class MapToolsSymbols
    {
        /// <summary>
        /// Both colours share the same RGB. The fill's alpha of 0x66 makes it partly transparent,
        /// while the line, the marker and the fill border are opaque.
        /// </summary>
        static Color MeasureLineColor = Color.FromArgb(0xFF, 0xFF, 0xA5, 0x00);
        static Color MeasureFillColor = Color.FromArgb(0x66, 0xFF, 0xA5, 0x00);

        /// <summary>
        /// These are single instances shared by every user, so changing one symbol's properties
        /// changes it everywhere.
        /// </summary>
        internal static MarkerSymbol DefaultMarkerSymbol{ get; private set;} 
        internal static LineSymbol DefaultLineSymbol { get; private set; }
        internal static FillSymbol DefaultFillSymbol { get; private set; }

        static MapToolsSymbols()
        {
            DefaultMarkerSymbol = new SimpleMarkerSymbol
            {
                Color = new SolidColorBrush(MeasureLineColor),
                Size = 12,
                Style = SimpleMarkerSymbol.SimpleMarkerStyle.Circle
            };

            DefaultLineSymbol = new SimpleLineSymbol
            {
                Color = new SolidColorBrush(MeasureLineColor),
                Width = 2
            };

            DefaultFillSymbol = new SimpleFillSymbol
            {
                Fill = new SolidColorBrush(MeasureFillColor),
                BorderBrush = new SolidColorBrush(MeasureLineColor),
                BorderThickness = 2
            };
        }
    }
}
