/*
 * Chooses the symbol that GBuilderM uses for preview graphics, based on the geometry's runtime
 * type. Points and multipoints get a 10-unit circle marker, polylines a 3-wide line, and polygons
 * and envelopes a half-transparent fill with a 3-wide border. Any other geometry type gets null.
 * All symbols share two static brushes of the same opaque color.
 */
using Solvelin.WebGIS.Kernel.MapManagement;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Symbols;
using System.Windows.Media;
using Solvelin.WebGIS.Kernel.GBuilder.GeometryPickers;
using Geometry = ESRI.ArcGIS.Client.Geometry.Geometry;

namespace Solvelin.WebGIS.Kernel.GBuilder
{
    static class GBuilderSymbols
    {
        /// <summary>
        /// The type tests run in order and the first match wins; a null geometry matches none of
        /// them and yields null.
        /// </summary>
        internal static Symbol GetSymbol(Geometry Geometry)
        {
            Symbol symbol = null;

            if( Geometry as MapPoint !=null){
                symbol = CreateMarkerSymbol();
            }else if(Geometry as MultiPoint !=null){
                symbol = CreateMarkerSymbol();
            }else if(Geometry as Polyline !=null){
                symbol = CreateLineSymbol();
            }else if(Geometry as Polygon !=null){
                symbol = CreateFillSymbol();
            }else if(Geometry as Envelope !=null){
                symbol = CreateFillSymbol();
            }
            return symbol;
        }

        private static Symbol CreateMarkerSymbol()
        {
            return new SimpleMarkerSymbol { Color = _BaseBrush, Size = 10, Style = SimpleMarkerSymbol.SimpleMarkerStyle.Circle };
        }

        private static Symbol CreateLineSymbol()
        {
            return new SimpleLineSymbol { Color = _BaseBrush, Width = 3 };
        }

        private static Symbol CreateFillSymbol()
        {
            var baseBrush = _BaseBrush;

            var result = new SimpleFillSymbol
            {
                Fill = _FillBrush,
                BorderBrush = baseBrush,
                BorderThickness = 3
            };
            // The opacity is set on the shared static fill brush, so every fill symbol shares it.
            // Markers, lines and borders use the separate base brush and stay fully opaque.
            result.Fill.Opacity = 0.5;

            return result;
        }

        /// <summary>
        /// Two separate brush instances with the same color, so lowering the fill brush's opacity
        /// does not affect anything drawn with the base brush.
        /// </summary>
        static SolidColorBrush _BaseBrush = new SolidColorBrush(Color.FromArgb(255, 255, 153, 51));
        static SolidColorBrush _FillBrush = new SolidColorBrush(Color.FromArgb(255, 255, 153, 51));
    }
}
