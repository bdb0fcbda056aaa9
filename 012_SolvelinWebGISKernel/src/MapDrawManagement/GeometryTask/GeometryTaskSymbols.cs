/*
 * Builds one shared set of default marker, line and fill symbols in a static constructor, all
 * stroked with the same opaque green color; the fill symbol has a transparent interior, so only
 * its 2-pixel border shows.
 */
using System.Windows.Media;

using ESRI.ArcGIS.Client.Symbols;

namespace Solvelin.WebGIS.Kernel.MapDrawManagement.GeometryTask
{
    public class GeometryTaskSymbols
    {
        /// <summary>
        /// Static field initializers run before the static constructor body, so both colors are
        /// already set when the symbols are built.
        /// </summary>
        private static Color MeasureLineColor = Color.FromArgb(255, 0, 204, 0);
        private static Color MeasureFillColor = Colors.Transparent;

        /// <summary>
        /// Runs once, before any of the three properties is first read, so every caller gets the
        /// same symbol instances, and changing a property on one of them changes it for all
        /// holders.
        /// </summary>
        static GeometryTaskSymbols()
        {
            DefaultMarkerSymbol = new SimpleMarkerSymbol()
            {
                Color = new SolidColorBrush(MeasureLineColor),
                Size = 12,
                Style = SimpleMarkerSymbol.SimpleMarkerStyle.Circle
            };

            DefaultLineSymbol = new SimpleLineSymbol()
            {
                Color = new SolidColorBrush(MeasureLineColor),
                Width = 2
            };

            DefaultFillSymbol = new SimpleFillSymbol()
            {
                Fill = new SolidColorBrush(MeasureFillColor),
                BorderBrush = new SolidColorBrush(MeasureLineColor),
                BorderThickness = 2
            };
        }

        internal static MarkerSymbol DefaultMarkerSymbol { get; private set; }
        internal static LineSymbol DefaultLineSymbol { get; private set; }
        internal static FillSymbol DefaultFillSymbol { get; private set; }
    }
}
