/*
 * Collapses every vertex of the given graphics that falls inside a rectangular area onto one
 * shared point, and edits the graphics in place. Generalize works in two passes. The first pass
 * gathers the distinct vertices inside the area into _TargetPoints, and CalculateCentralPoint
 * averages them into _CentralPoint. The second pass replaces each run of vertices inside the area
 * with that point. The fields carry state from one pass to the next, so the passes must run in
 * this order within one call, and each new call resets them.
 */
using ESRI.ArcGIS.Client.Geometry;
using System.Collections.Generic;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;
using ESRI.ArcGIS.Client;
using Solvelin.WebGIS.Kernel.GService.Result;
using System;
using System.Collections.ObjectModel;

namespace Solvelin.WebGIS.Kernel.GService.GeometryTask
{
    /// <summary>
    /// Standard task for generalize geometry within area (which may intersect area border). Geometries 
    /// intersecting/within chosen area are contracted (node ordering is preserved, nodes each to other) 
    /// to single point located as central point of chosen geometries.
    /// </summary>
    /// <remarks>This task does not use GP or MapService, all work is done locally</remarks>
    public class GeneralizeAreaTask : BasicTask
    {
        /// <summary>
        /// Distinct vertices inside the area, rebuilt on each call; their mean becomes the point
        /// that geometry is collapsed to.
        /// </summary>
        private List<MapPoint> _TargetPoints = new List<MapPoint>();
        private Envelope _DefArea;
        private MapPoint _CentralPoint;

        /// <summary>
        /// Contracts geometries within area to single point
        /// </summary>
        /// <param name="Graphics">Geometries to process</param>
        /// <param name="DefArea">Processing area</param>
        /// <returns>Task result</returns>
        public TaskResult Generalize(List<Graphic> Graphics, Envelope DefArea)
        {
            // Stored for AppendPoint, UpdatePoint and UpdatePointCollection, which all test
            // vertices against it.
            _DefArea = DefArea;
            _TargetPoints.Clear();

            //estimate central point to which geometry will be collapsed
            foreach (Graphic g in Graphics)
            {
                // Envelopes and other geometry types add no vertices here, and the second pass
                // leaves them unchanged.
                if (g.Geometry is MapPoint)
                {
                    AppendPoint(g.Geometry as MapPoint);
                }
                else if (g.Geometry is MultiPoint)
                {
                    AppendPointCollection((g.Geometry as MultiPoint).Points);
                }
                else if (g.Geometry is Polyline)
                {
                    foreach (PointCollection col in (g.Geometry as Polyline).Paths)
                    {
                        AppendPointCollection(col);
                    }
                }
                else if (g.Geometry is Polygon)
                {
                    foreach (PointCollection col in (g.Geometry as Polygon).Rings)
                    {
                        AppendPointCollection(col);
                    }
                }
            }

            CalculateCentralPoint();

            //process individual geometries
            TaskResult Result = new TaskResult();
            TaskResultUnit ResultUnit;

            // When no vertex lies in the area the central point is null, so no graphic is changed
            // and the returned result stays empty.
            if (_CentralPoint != null)
            {
                try
                {
                    foreach (Graphic g in Graphics)
                    {
                        // Each graphic is edited in place, so the same object is recorded as both
                        // input and output; a graphic with nothing inside the area still gets a
                        // unit.
                        ResultUnit = new TaskResultUnit();
                        ResultUnit.Input.Add(g);
                        ResultUnit.Output.Add(g);
                        Result.Add(ResultUnit);

                        if (g.Geometry is MapPoint)
                        {
                            UpdatePoint(g.Geometry as MapPoint);
                            continue;
                        }

                        PointCollection Col;

                        if (g.Geometry is MultiPoint)
                        {
                            // The clone keeps the original vertices to read from while the live
                            // Points collection is replaced.
                            MultiPoint Original = (MultiPoint)Geometry.Clone(g.Geometry);
                            Col = UpdatePointCollection(Original.Points, GeometryType.MultiPoint);
                            (g.Geometry as MultiPoint).Points = Col;
                        }
                        else if (g.Geometry is Polyline)
                        {
                            // Paths is cleared just below, so the clone keeps the original paths
                            // to iterate over while the rebuilt paths go back into the live
                            // collection.
                            Polyline Original = (Polyline)Geometry.Clone(g.Geometry);
                            ObservableCollection<PointCollection> PCs = (g.Geometry as Polyline).Paths;

                            PCs.Clear();

                            foreach (PointCollection Tmp in Original.Paths)
                            {
                                Col = UpdatePointCollection(Tmp, GeometryType.Polyline);

                                // A path that fails validation after collapsing comes back null
                                // and is dropped from the polyline; a polygon ring is handled the
                                // same way below.
                                if (Col != null)
                                {
                                    PCs.Add(Col);
                                }
                            }
                        }
                        else if (g.Geometry is Polygon)
                        {
                            Polygon Original = (Polygon)Geometry.Clone(g.Geometry);
                            ObservableCollection<PointCollection> PCs = (g.Geometry as Polygon).Rings;

                            PCs.Clear();

                            foreach (PointCollection Tmp in Original.Rings)
                            {
                                Col = UpdatePointCollection(Tmp, GeometryType.Polygon);

                                if (Col != null)
                                {
                                    PCs.Add(Col);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Graphics processed before the exception stay modified, and their units
                    // remain in the returned result.
                    NotifyTaskFailed(new BasicTaskFailedEventArgs(e.Message));
                }
            }

            return Result;
        }

        private void AppendPoint(MapPoint Point)
        {
            // Duplicates are skipped, so a vertex shared by several geometries, or a ring's
            // repeated closing vertex, counts only once in the average.
            if (_DefArea.Intersects(Point.Extent))
            {
                bool IsNew = true;

                foreach (MapPoint p in _TargetPoints)
                {
                    if (GeometryHelper.PointsEquals(p, Point))
                    {
                        IsNew = false;
                        break;
                    }
                }

                if (IsNew)
                {
                    _TargetPoints.Add(Point);
                }
            }
        }

        private void AppendPointCollection(PointCollection PCollection)
        {
            foreach (MapPoint p in PCollection)
            {
                AppendPoint(p);
            }
        }

        private void UpdatePoint(MapPoint Point)
        {
            if (!Point.Extent.Intersects(_DefArea))
            {
                return;
            }

            // Only X and Y are overwritten; the MapPoint object itself is kept.
            Point.X = _CentralPoint.X;
            Point.Y = _CentralPoint.Y;
        }

        /// <summary>
        /// Replaces each consecutive run of vertices inside the area with a single clone of the
        /// central point at that position. For A(out) B(in) C(in) D(out) E(in) the result is A,
        /// centre, D, centre, and vertices outside the area keep their order.
        /// </summary>
        private PointCollection UpdatePointCollection(PointCollection PCollection, GeometryType GType)
        {
            PointCollection NewPCol = new PointCollection();
            bool NeedNewPoint = false;

            foreach (MapPoint p in PCollection)
            {
                if (p.Extent.Intersects(_DefArea))
                {
                    NeedNewPoint = true;
                }
                else
                {
                    if (NeedNewPoint)
                    {
                        NewPCol.Add(_CentralPoint.Clone());
                        NeedNewPoint = false;
                    }

                    NewPCol.Add(p);
                }
            }

            // A run that reaches the end of the collection is closed only here, because no outside
            // vertex follows to trigger it inside the loop.
            if (NeedNewPoint)  //if last point intersects
            {
                NewPCol.Add(_CentralPoint.Clone());
            }

            // A collection that no longer forms a valid geometry of the given type after
            // collapsing is returned as null for the caller to drop.
            if (!GeometryValidator.CheckGeometry(NewPCol, GType))
            {
                NewPCol = null;
            }

            return NewPCol;
        }

        private void CalculateCentralPoint()
        {
            double TargetX = 0;
            double TargetY = 0;

            foreach (MapPoint p in _TargetPoints)
            {
                TargetX += p.X;
                TargetY += p.Y;
            }

            // For distinct vertices (0,0), (2,0) and (2,2) the sums are 4 and 2, which gives a
            // central point of (4/3, 2/3).
            int Count = _TargetPoints.Count;

            if (Count == 0)
            {
                _CentralPoint = null;
                return;
            }

            _CentralPoint = new MapPoint(TargetX / Count, TargetY / Count);
        }
    }
}
