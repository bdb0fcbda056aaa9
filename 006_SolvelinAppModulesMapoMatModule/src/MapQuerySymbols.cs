/*
 * Builds the marker, line and fill symbols once, in a static constructor, all in the same orange.
 * The objects are shared, so a change that any user makes to one of them shows everywhere it is
 * used.
 */
using ESRI.ArcGIS.Client.Symbols;
using System.Windows.Media;

namespace Solvelin.AppModules.MapoMatModule
{
	public static class MapQuerySymbols
	{
		/// <summary>
		/// Alpha 170 of 255 gives about 67 % opacity for lines, borders and markers. The fill
		/// colour's alpha of 102 is 40 %, so filled areas stay see-through.
		/// </summary>
		static Color MeasureLineColor = Color.FromArgb(170, 255, 165, 0);
		static Color MeasureFillColor = Color.FromArgb(102, 255, 165, 0);

		internal static MarkerSymbol DefaultMarkerSymbol { get; private set; }
		internal static LineSymbol DefaultLineSymbol { get; private set; }
		internal static FillSymbol DefaultFillSymbol { get; private set; }

		static MapQuerySymbols()
		{
			SimpleMarkerSymbol MarkerSymbol = new SimpleMarkerSymbol();
			MarkerSymbol.Color = new SolidColorBrush(MeasureLineColor);
			MarkerSymbol.Size = 12;
			MarkerSymbol.Style = SimpleMarkerSymbol.SimpleMarkerStyle.Circle;
			DefaultMarkerSymbol = MarkerSymbol;

			SimpleLineSymbol SimpleLineSymbol = new SimpleLineSymbol();
			SimpleLineSymbol.Color = new SolidColorBrush(MeasureLineColor);
			SimpleLineSymbol.Width = 2;
			DefaultLineSymbol = SimpleLineSymbol;

			SimpleFillSymbol SimpleFillSymbol = new SimpleFillSymbol();
			SimpleFillSymbol.Fill = new SolidColorBrush(MeasureFillColor);
			SimpleFillSymbol.BorderBrush = new SolidColorBrush(MeasureLineColor);
			SimpleFillSymbol.BorderThickness = 2;
			DefaultFillSymbol = SimpleFillSymbol;
		}
	}
}
