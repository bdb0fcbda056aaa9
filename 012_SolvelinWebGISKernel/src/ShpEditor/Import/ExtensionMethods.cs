/*
 * Picks default red symbols for map geometries and turns NTS features into ArcGIS graphics.
 * GetDefaultSymbol works on ArcGIS geometry types. ToGraphic copies attributes, converts the
 * geometry and chooses the symbol from the NTS geometry interface. All graphics share the same
 * three static symbol instances.
 */
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using Geometry = ESRI.ArcGIS.Client.Geometry.Geometry;
using ESRI.ArcGIS.Client.Symbols;
using IPoint = NetTopologySuite.Geometries.Point;
using IMultiPoint = NetTopologySuite.Geometries.MultiPoint;
using IPolygon = NetTopologySuite.Geometries.Polygon;
using IMultiPolygon = NetTopologySuite.Geometries.MultiPolygon;
using ICurve = NetTopologySuite.Geometries.ILineal;
using IMultiCurve = NetTopologySuite.Geometries.ILineal;
using NetTopologySuite.Features;
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Solvelin.WebGIS.Kernel.ShpEditor.Import
{
    public static class ExtensionMethods
    {    
        /// <summary>
        /// Defaultni symbol pro MapPoint
        /// </summary>
        public static SimpleMarkerSymbol DEFAULT_MARKER_SYMBOL =new SimpleMarkerSymbol { Style = SimpleMarkerSymbol.SimpleMarkerStyle.Circle, Color = new SolidColorBrush(Colors.Red) };
        
        /// <summary>
        /// Defaultni symbol pro Polyline
        /// </summary>
        public static SimpleLineSymbol DEFAULT_LINE_SYMBOL = new SimpleLineSymbol { Color = new SolidColorBrush(Colors.Red), Style = SimpleLineSymbol.LineStyle.Solid, Width = 2 };
        
        /// <summary>
        /// Defaultni symbol pro Polygon
        /// </summary>
        public static SimpleFillSymbol DEFAULT_FILL_SYMBOL = new SimpleFillSymbol { Fill = new SolidColorBrush(Colors.Red), BorderBrush = new SolidColorBrush(Colors.Green), BorderThickness = 2 };

        /// <summary>
        /// Vrati defaultni symbol pro zadanou geometrii
        /// Pokud geometrie neni zadna vraci se nula
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        public static Symbol GetDefaultSymbol(this Geometry geometry)
        {
            if (geometry == null)
                return null;

            // Matching is on the exact runtime type, so a subclass of one of these geometries gets
            // null, just like an unknown type.
            Type pType = geometry.GetType();

            if (pType == typeof(MapPoint))
                return ExtensionMethods.DEFAULT_MARKER_SYMBOL;

            if (pType == typeof(MultiPoint))
                return ExtensionMethods.DEFAULT_MARKER_SYMBOL;

            if (pType == typeof(Polyline))
                return ExtensionMethods.DEFAULT_LINE_SYMBOL;

            if (pType == typeof(Polygon))
                return ExtensionMethods.DEFAULT_FILL_SYMBOL;

            // An envelope is treated as an area and gets the fill symbol.
            if (pType == typeof(Envelope))
                return ExtensionMethods.DEFAULT_FILL_SYMBOL;

            return null;
        }

        /// <summary>
        /// Z NTS feature vyrobi Graphic. Vytvori se symbol, ktery odpovida geometrii.
        /// </summary>
        /// <param name="record">Feature ve formatu NTS</param>
        /// <returns>Graphic ve formatu ESRI</returns>
        public static Graphic ToGraphic(this Feature record)
        {
            if (record == null)
                return null;

            Graphic pGraph = new Graphic();

            // Attributes are copied by name with their values as read, before the geometry is set.
            foreach (string pName in record.Attributes.GetNames())
                ((IDictionary<string, object>)pGraph.Attributes).Add(pName, record.Attributes[pName]);

            pGraph.Geometry = Solvelin.WebGIS.Kernel.GService.NTS.GeometryConverter.ToAGSGeometry(record.Geometry);
            
            // Point is tested before MultiPoint. ICurve covers line strings and rings, and
            // IMultiCurve covers multi line strings. Any other geometry, such as a mixed
            // collection, leaves the symbol unset.
            if (record.Geometry is IPoint)
                pGraph.Symbol = DEFAULT_MARKER_SYMBOL;
            
            else if (record.Geometry is IMultiPoint)
                pGraph.Symbol = DEFAULT_MARKER_SYMBOL;
            
            else if (record.Geometry is ICurve || record.Geometry is IMultiCurve)
                pGraph.Symbol = DEFAULT_LINE_SYMBOL;
            
            else if (record.Geometry is IPolygon || record.Geometry is IMultiPolygon)
                pGraph.Symbol = DEFAULT_FILL_SYMBOL;

            return pGraph;
        }


    }
}
