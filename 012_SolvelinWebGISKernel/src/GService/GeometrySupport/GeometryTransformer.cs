/*
 * Reprojects a geometry in place through an ICoordTransformer, with the Inverse flag choosing the
 * normalized inverse or forward transform for each vertex. In multipoints, paths and rings, each
 * point is replaced by index within its existing collection. A lone MapPoint has its X and Y
 * overwritten, so any caller holding the geometry sees the new coordinates. Unsupported types are
 * left unchanged.
 */
using Solvelin.WebGIS.Kernel.CoordTransformations;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Kernel.GService.GeometrySupport
{
    public static class GeometryTransformer
    {
        public static void TransformGeometry(ICoordTransformer Transformer, Geometry Geom, bool Inverse)
        {
            if (Geom is MapPoint)
            {
                // The reference to a MapPoint argument can't be replaced, so the transformed
                // coordinates are copied onto the caller's instance.
                MapPoint MP = Geom as MapPoint;
                MapPoint T = TransformPoint(Transformer, MP, Inverse);
                MP.X = T.X;
                MP.Y = T.Y;
            }
            else if (Geom is MultiPoint)
            {
                MultiPoint MP = Geom as MultiPoint;
                TransformPointCollection(Transformer, MP.Points, Inverse);
            }
            else if (Geom is Polyline)
            {
                Polyline L = Geom as Polyline;
                foreach (var Path in L.Paths)
                {
                    TransformPointCollection(Transformer, Path, Inverse);
                }
            }
            else if (Geom is Polygon)
            {
                Polygon P = Geom as Polygon;
                foreach (var Ring in P.Rings)
                {
                    TransformPointCollection(Transformer, Ring, Inverse);
                }
            }
        }

        private static void TransformPointCollection(ICoordTransformer Transformer, PointCollection Points, bool Inverse)
        {
            // An index loop lets each slot be reassigned while walking the collection.
            for (int i = 0; i < Points.Count; i++)
            {
                Points[i] = TransformPoint(Transformer, Points[i], Inverse);
            }
        }

        private static MapPoint TransformPoint(ICoordTransformer Transformer, MapPoint Point, bool Inverse)
        {
            if (Inverse)
            {
                return Transformer.InverseTransformNormalized(Point);
            }
            
            return Transformer.TransformNormalized(Point);
        }
    }
}
