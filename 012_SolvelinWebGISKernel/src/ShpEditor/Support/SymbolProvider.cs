/*
 * Builds ArcGIS symbols for shapefile features and small WPF shapes for the layer list, all
 * coloured from DefaultColor. The shape code is reduced modulo 10, so the plain, Z and M variants
 * of a type share one look. Any code that is neither a line nor a polygon gets a point marker.
 * Brushes are made fresh from DefaultColor on each read, so changing the colour affects only
 * symbols and previews created afterwards or recoloured through ChangeSymbolColor or
 * ChangeShapePreviewColor.
 */
using System;
using System.Windows.Media;
using Ellipse = System.Windows.Shapes.Ellipse;
using Line = System.Windows.Shapes.Line;
using Rectangle = System.Windows.Shapes.Rectangle;
using Shape = System.Windows.Shapes.Shape;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Symbols;
using Geometry = ESRI.ArcGIS.Client.Geometry.Geometry;

namespace Solvelin.WebGIS.Kernel.ShpEditor.Support
{
    /// <summary>
    /// Symboly prvků shapefilu a náhled tvaru v seznamu vrstev, v barvě DefaultColor.
    /// </summary>
    public static class SymbolProvider
    {
        /// <summary>
        /// One shared instance, so successive calls to CreateRandomColor draw from one sequence
        /// rather than from newly seeded generators.
        /// </summary>
        private static readonly Random _Random = new Random();

        public static Color DefaultColor { get; set; } = Colors.Blue;

        private static Brush Stroke { get { return new SolidColorBrush(DefaultColor); } }

        /// <summary>
        /// Same hue as Stroke with alpha 0x66 (102 of 255, about 40 % opacity), so the map shows
        /// through fills.
        /// </summary>
        private static Brush Fill { get { return new SolidColorBrush(Color.FromArgb(0x66, DefaultColor.R, DefaultColor.G, DefaultColor.B)); } }

        /// <summary>
        /// Symbol podle kódu tvaru shapefilu (1, 8 body; 3 linie; 5 polygony, i se Z a M).
        /// </summary>
        public static Symbol GetFixedSymbol(int ShapeType)
        {
            // Example: PolyLineZ 13 and PolyLineM 23 both give 3, and PolygonZ 15 gives 5. Codes
            // 1, 8, 11, 18 and any unknown code fall to the marker.
            switch (ShapeType % 10)
            {
                case 3: return new SimpleLineSymbol() { Color = Stroke, Width = 2 };
                case 5: return new SimpleFillSymbol() { Fill = Fill, BorderBrush = Stroke, BorderThickness = 2 };
                default: return new SimpleMarkerSymbol() { Color = Stroke, Size = 8, Style = SimpleMarkerSymbol.SimpleMarkerStyle.Circle };
            }
        }

        public static Symbol GetSymbol(Geometry Geometry)
        {
            // Envelopes are drawn as polygons. Any other geometry, including points, multipoints
            // and null, gets the marker.
            if (Geometry is Polygon || Geometry is Envelope) return GetFixedSymbol(5);
            if (Geometry is Polyline) return GetFixedSymbol(3);
            return GetFixedSymbol(1);
        }

        /// <summary>
        /// Malý tvar (kolečko, čára, obdélník) pro seznam vrstev.
        /// </summary>
        public static Shape GetShapePreview(int ShapeType)
        {
            Shape shape;
            switch (ShapeType % 10)
            {
                case 3: shape = new Line() { X1 = 0, Y1 = 12, X2 = 12, Y2 = 0, StrokeThickness = 2 }; break;
                case 5: shape = new Rectangle() { Width = 12, Height = 12, StrokeThickness = 1 }; break;
                default: shape = new Ellipse() { Width = 8, Height = 8, StrokeThickness = 1 }; break;
            }
            ChangeShapePreviewColor(shape);
            return shape;
        }

        public static void ChangeShapePreviewColor(Shape Shape)
        {
            if (Shape == null) return;
            Shape.Stroke = Stroke;
            // Lines get no fill; rectangles and circles get the translucent one.
            Shape.Fill = Shape is Line ? null : Fill;
        }

        public static void ChangeSymbolColor(Symbol Symbol)
        {
            if (Symbol is SimpleMarkerSymbol) ((SimpleMarkerSymbol)Symbol).Color = Stroke;
            else if (Symbol is SimpleLineSymbol) ((SimpleLineSymbol)Symbol).Color = Stroke;
            else if (Symbol is SimpleFillSymbol)
            {
                ((SimpleFillSymbol)Symbol).Fill = Fill;
                ((SimpleFillSymbol)Symbol).BorderBrush = Stroke;
            }
        }

        public static Color CreateRandomColor()
        {
            return Color.FromRgb((byte)_Random.Next(256), (byte)_Random.Next(256), (byte)_Random.Next(256));
        }
    }
}
