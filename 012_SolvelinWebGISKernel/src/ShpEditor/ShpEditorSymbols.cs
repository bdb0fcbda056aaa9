/*
 * Builds one shared set of default marker, line and fill symbols for the shape editor, in a static
 * constructor that runs once before first use. The marker, the line and the fill border all draw
 * with one opaque brush colour, and the fill interior uses a translucent version of it.
 */
using ESRI.ArcGIS.Client.Symbols;
using System.Windows.Media;

namespace Solvelin.WebGIS.Kernel.ShpEditor
{
    public class ShpEditorSymbols
    {
        static Color MeasureLineColor = Color.FromArgb(255, 255, 255, 0);
        /// <summary>
        /// Same RGB channels as the line colour, but alpha 102 of 255, so a polygon interior is
        /// about 40% opaque while its outline stays fully opaque.
        /// </summary>
        static System.Windows.Media.Color MeasureFillColor = System.Windows.Media.Color.FromArgb(102, 255, 255, 0);

        /// <summary>
        /// The setters are private, so only the static constructor assigns these, and all readers
        /// share the same symbol instances.
        /// </summary>
        static internal MarkerSymbol DefaultMarkerSymbol { get; private set; }
        static internal LineSymbol DefaultLineSymbol { get; private set; }
        static internal FillSymbol DefaultFillSymbol { get; private set; }


        static ShpEditorSymbols()
        {
            // marker
            DefaultMarkerSymbol = new SimpleMarkerSymbol()
            {
                Color = new SolidColorBrush(MeasureLineColor),
                Size = 12.0,
                Style = SimpleMarkerSymbol.SimpleMarkerStyle.Circle
            };

            DefaultLineSymbol = new SimpleLineSymbol()
            {
                Color = new SolidColorBrush(MeasureLineColor),
                Width = 2.0
            };

            DefaultFillSymbol = new SimpleFillSymbol
            {
                Fill = new SolidColorBrush(MeasureFillColor),
                BorderBrush = new SolidColorBrush(MeasureLineColor),
                BorderThickness = 2.0
            };
        }
    }
}
