/*
 * Rebuilds an ArcGIS geometry from an XGeometry whose parts may carry alternative candidate
 * points. Each part becomes one point collection. Plain parts contribute their geometry's points.
 * Parts with alternatives are rebuilt element by element, choosing for each element the candidate
 * with the lowest paired value and dropping consecutive duplicate points. The collections are then
 * assembled into a geometry of the same kind as the source, discarding parts too short for that
 * kind.
 */
using ESRI.ArcGIS.Client.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace Solvelin.WebGIS.Kernel.GService.GeometrySupport
{
    public static class GeometryFactory
    {
        public static ESRI.ArcGIS.Client.Geometry.Geometry CreateGeometry(XGeometry _Source)
        {
            ESRI.ArcGIS.Client.Geometry.Geometry NewGeometry = _Source.Geometry;
            // With no parts, the source geometry is returned as it is rather than rebuilt.
            if (_Source.Parts.Count > 0)
            {
                List<PointCollection> PCollections = new List<PointCollection>();
                foreach (XGeometryPart _GeometryPart in _Source.Parts)
                {
                    if (_GeometryPart.HasAltMembers)
                    {
                        //AltPoints need to be processed differently
                        //We need to find the points with lowest KeyValuePair value
                        //from _GeometryPart.Elements and add it to PointCollection
                        PointCollection AltPoints = new PointCollection();
                        foreach (XGeometryPartElement _Element in _GeometryPart.Elements)
                        {
                            if (_Element.HasAltMembers)
                            {
                                //There can be more than one AltPoints with same lowest value
                                //For now, we just use the first point for AltPoints
                                var AltMembers = _Element.AltPoints.OrderBy(pPair => pPair.Value);
                                XGeometryPartElement AltMember = AltMembers.ElementAt(0).Key;

                                MapPoint point;
                                // A candidate that already carries a Result is preferred over its
                                // raw Geometry.
                                if (AltMember.Result != null)
                                {
                                    point = AltMember.Result;
                                }
                                else
                                {
                                    point = AltMember.Geometry;
                                }

                                // The collection receives a clone, while the element's Result
                                // records the chosen point object itself.
                                AppendPoint(AltPoints, point.Clone());

                                _Element.Result = point;
                            }
                            else
                            {
                                //Append original point
                                AppendPoint(AltPoints, _Element.Geometry);
                            }
                        }
                        PCollections.Add(AltPoints);
                    }
                    else
                    {
                        PCollections.Add(_GeometryPart.Geometry.Points);
                    }
                }

                NewGeometry = CreateGeometry(_Source.Geometry, PCollections);

            }
            return NewGeometry;
        }

        /// <summary>
        /// Only the last point is compared, so consecutive duplicates collapse but non-adjacent
        /// repeats stay: A, A, B, A becomes A, B, A.
        /// </summary>
        private static void AppendPoint(PointCollection PCollection, MapPoint Point)
        {
            bool AddToGeometry = true;

            if (PCollection.Count > 0)
            {
                if (GeometryHelper.PointsEquals(PCollection[PCollection.Count - 1], Point))
                {
                    AddToGeometry = false;
                }
            }

            if (AddToGeometry)
            {
                PCollection.Add(Point);
            }
        }

        /// <summary>
        /// The kind of geometry to build is taken from the source. A point takes the first point of
        /// the first collection, and a multipoint uses only the first collection. A polyline keeps
        /// collections of at least two points, and a polygon or envelope keeps those of at least
        /// three, as rings. Any other type, or an empty list, yields null. Because duplicates were
        /// removed earlier, a three-point part with one adjacent repeat shrinks to two points and
        /// is dropped from a polygon.
        /// </summary>
        private static ESRI.ArcGIS.Client.Geometry.Geometry CreateGeometry(ESRI.ArcGIS.Client.Geometry.Geometry Geom, List<ESRI.ArcGIS.Client.Geometry.PointCollection> PCollections)
        {
            ESRI.ArcGIS.Client.Geometry.Geometry NGeometry = null;
            if (PCollections.Count > 0)
            {
                ESRI.ArcGIS.Client.Geometry.Geometry G = Geom;

                if (G is ESRI.ArcGIS.Client.Geometry.MapPoint)
                {
                    NGeometry = PCollections[0][0];
                }
                else if (G is ESRI.ArcGIS.Client.Geometry.MultiPoint)
                {
                    if (PCollections.Count > 0)
                    {
                        NGeometry = new MultiPoint(PCollections[0]);
                    }
                }
                else if (G is ESRI.ArcGIS.Client.Geometry.Polyline)
                {
                    ESRI.ArcGIS.Client.Geometry.Polyline Polyline = new Polyline();
                    foreach (ESRI.ArcGIS.Client.Geometry.PointCollection PColl in PCollections)
                    {
                        if (PColl.Count > 1)
                        {
                            Polyline.Paths.Add(PColl);
                        }
                    }
                    NGeometry = Polyline;
                }
                else if (G is ESRI.ArcGIS.Client.Geometry.Polygon || G is ESRI.ArcGIS.Client.Geometry.Envelope)
                {
                    ESRI.ArcGIS.Client.Geometry.Polygon NPolygon = new Polygon();
                    foreach (ESRI.ArcGIS.Client.Geometry.PointCollection PColl in PCollections)
                    {
                        if (PColl.Count > 2)
                        {
                            NPolygon.Rings.Add(PColl);
                        }
                    }
                    NGeometry = NPolygon;
                }
            }

            return NGeometry;
        }
    }
}
