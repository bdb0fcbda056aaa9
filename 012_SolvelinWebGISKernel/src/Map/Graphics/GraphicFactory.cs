/*
 * Turns one geometry into a list of map graphics according to the requested draw modes.
 * CreateGraphic handles the None and All modes itself. Otherwise it asks CheckDrawMode to keep or
 * convert the geometry for the first matching mode, then wraps each result in a Graphic whose
 * symbol MapGraphicSymbols.GetDrawSymbol picks for that geometry.
 */
using Solvelin.WebGIS.Kernel.Interfaces;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solvelin.WebGIS.Kernel.Map.Graphics
{
    public class GraphicFactory
    {
        internal static List<Graphic> CreateGraphic(Geometry Geometry, MapDrawMode[] DrawMode)
        {
            List<Graphic> graphics = null;
            // None takes priority over every other mode and yields null rather than an empty list,
            // so callers must check for null.
            if (DrawMode.Contains(MapDrawMode.None))
                return graphics;

            Graphic graphic;
            // All draws the geometry unchanged as a single graphic and skips any conversion.
            if (DrawMode.Contains(MapDrawMode.All))
            {
                graphic = new Graphic()
                {
                    Symbol = MapGraphicSymbols.GetDrawSymbol(Geometry),
                    Geometry = Geometry
                };
                return new List<Graphic>() { graphic };
            }

            graphics = new List<Graphic>();
            // This can be empty when the geometry is none of the four handled types or no listed
            // mode fits its type. For example, a Polyline with only Polygon mode gives no
            // graphics, because polylines have no Polygon branch.
            List<Geometry> geometries = CheckDrawMode(Geometry, DrawMode);
            foreach (var geom in geometries)
            {
                graphic = new Graphic()
                {
                    Symbol = MapGraphicSymbols.GetDrawSymbol(geom),
                    Geometry = geom
                };
                graphics.Add(graphic);
            }

            return graphics;
        }

        /// <summary>
        /// Within each type the modes are tested from the highest dimension down, and only the
        /// first one present applies. So a polygon with both Line and Point modes becomes just a
        /// polyline.
        /// </summary>
        private static List<Geometry> CheckDrawMode(Geometry Geometry, MapDrawMode[] DrawMode)
        {
            List<Geometry> geometries = new List<Geometry>();
            if (Geometry is Polygon)
            {
                Polygon polygon = (Polygon)Geometry;
                if (DrawMode.Contains(MapDrawMode.Polygon))
                {
                    geometries.Add(polygon);
                }
                else if (DrawMode.Contains(MapDrawMode.Line))
                {
                    geometries.Add(polygon.ToPolyline());
                }
                else if (DrawMode.Contains(MapDrawMode.MultiPoint))
                {
                    geometries.Add(polygon.ToMultiPoint());
                }
                else if (DrawMode.Contains(MapDrawMode.Point))
                {
                    // Point mode splits the shape into one geometry per vertex, so each vertex
                    // becomes its own graphic.
                    geometries.AddRange(polygon.ToMultiPoint().Points);
                }
            }

            if (Geometry is Polyline)
            {
                Polyline polyline = (Polyline)Geometry;
                if (DrawMode.Contains(MapDrawMode.Line))
                {
                    geometries.Add(polyline);
                }
                else if (DrawMode.Contains(MapDrawMode.MultiPoint))
                {
                    geometries.Add(polyline.ToMultiPoint());
                }
                else if (DrawMode.Contains(MapDrawMode.Point))
                {
                    geometries.AddRange(polyline.ToMultiPoint().Points);
                }
            }

            if (Geometry is MultiPoint)
            {
                MultiPoint multiPoint = (MultiPoint)Geometry;
                if (DrawMode.Contains(MapDrawMode.MultiPoint))
                {
                    geometries.Add(multiPoint);
                }
                else if (DrawMode.Contains(MapDrawMode.Point))
                {
                    geometries.AddRange(multiPoint.Points);
                }
            }

            if (Geometry is MapPoint)
            {
                MapPoint point = (MapPoint)Geometry;
                if (DrawMode.Contains(MapDrawMode.MultiPoint))
                {
                    // Under MultiPoint mode, a lone point is wrapped in a one-point MultiPoint.
                    geometries.Add(new MultiPoint(new PointCollection(new MapPoint[] { point })));
                }
                else if (DrawMode.Contains(MapDrawMode.Point))
                {
                    geometries.Add(point);
                }
            }
            return geometries;
        }
    }
}
