/*
 * Merges a list of graphics into at most one combined geometry per kind: one multipoint, one
 * polyline and one polygon. CreateData sorts each input graphic into a group held in the two
 * dictionaries under the same GraphicType key, and appends its points, paths or rings to that
 * group's growing geometry. Merge then emits one result unit per group, pairing the group's source
 * graphics with a single new graphic. Both dictionaries are cleared at the start of each Merge
 * call, so an instance carries nothing from one call to the next.
 */
using Solvelin.WebGIS.Kernel.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

using Solvelin.WebGIS.Kernel.Map;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;
using Solvelin.WebGIS.Kernel.GService.Result;
using Solvelin.WebGIS.Kernel.GService.NTS;

namespace Solvelin.WebGIS.Kernel.GService.GeometryTask
{
    /// <summary>
    /// Standard task for merging geometries
    /// </summary>
    public class MergeTask : BasicTask
    {
        private enum GraphicType
        {
            MultiPoint, Polyline, Polygon
        }

        /// <summary>
        /// Source graphics of each group; GetGeometryGroup adds a key here together with the same
        /// key in _OutGeometries.
        /// </summary>
        private Dictionary<GraphicType, List<Graphic>> _InGraphics = new Dictionary<GraphicType, List<Graphic>>();
        /// <summary>
        /// Combined geometry built for each group.
        /// </summary>
        private Dictionary<GraphicType, Geometry> _OutGeometries = new Dictionary<GraphicType, Geometry>();

        /// <summary>
        /// Merges geometries into single
        /// </summary>
        /// <param name="Graphics">Geometries to be merged</param>
        /// <param name="DrawMode">Merging mode: MultiPoint, Polyline, Polygon and their combinations</param>
        /// <returns>Task result</returns>
        public TaskResult Merge(List<Graphic> Graphics, MapDrawMode[] DrawMode)
        {
            _InGraphics.Clear();
            _OutGeometries.Clear();
            CreateData(Graphics, DrawMode);

            TaskResult Result = new TaskResult();

            foreach (KeyValuePair<GraphicType, List<Graphic>> kvp in _InGraphics)
            {
                TaskResultUnit TRU = new TaskResultUnit();
                Result.Add(TRU);

                TRU.Input = kvp.Value;
                // This lookup cannot miss, because each group key is created in both dictionaries
                // at once.
                Geometry g = _OutGeometries[kvp.Key];

                // The combined polygon is passed through NTSGeometryHelper.BuildPolygon before
                // output; multipoints and polylines are emitted as they were accumulated.
                if (g is Polygon) 
                {
                    g = NTSGeometryHelper.BuildPolygon(g as Polygon);
                } 

                TRU.Output.Add(new Graphic() { Geometry = g });
            }
           
            return Result;
        }

        private void CreateData(List<Graphic> Graphics, MapDrawMode[] DrawMode)
        {
            try
            {
                Geometry TmpGeometry;
                List<Graphic> TargetGraphics;
                MultiPoint TargetMP;

                foreach (Graphic g in Graphics)
                {
                    // Single points are merged only when DrawMode contains MultiPoint or All;
                    // otherwise they match none of the later branches and are left out of the
                    // result. The other geometry kinds below are merged whatever DrawMode holds.
                    if (g.Geometry is MapPoint && (DrawMode.Contains(MapDrawMode.MultiPoint) || DrawMode.Contains(MapDrawMode.All)))
                    {
                        GetGeometryGroup(GraphicType.MultiPoint, out TmpGeometry, out TargetGraphics);
                        TargetMP = TmpGeometry as MultiPoint;

                        TargetGraphics.Add(g);
                        TargetMP.Points.Add(g.Geometry as MapPoint);
                        continue;
                    }

                    if (g.Geometry is MultiPoint)
                    {
                        GetGeometryGroup(GraphicType.MultiPoint, out TmpGeometry, out TargetGraphics);
                        TargetMP = TmpGeometry as MultiPoint;

                        TargetGraphics.Add(g);
                        foreach (MapPoint p in (g.Geometry as MultiPoint).Points)
                        {
                            TargetMP.Points.Add(p);
                        }
                        continue;
                    }

                    if (g.Geometry is Polyline)
                    {
                        GetGeometryGroup(GraphicType.Polyline, out TmpGeometry, out TargetGraphics);
                        Polyline TargetPL = TmpGeometry as Polyline;

                        TargetGraphics.Add(g);
                        foreach (PointCollection PC in (g.Geometry as Polyline).Paths)
                        {
                            // The input's own PointCollection objects are added rather than new
                            // ones, so the merged polyline holds the same collections as the
                            // source graphic.
                            TargetPL.Paths.Add(PC);
                        }
                        continue;
                    }

                    if (g.Geometry is Polygon)
                    {
                        GetGeometryGroup(GraphicType.Polygon, out TmpGeometry, out TargetGraphics);
                        Polygon TargetGon = TmpGeometry as Polygon;

                        TargetGraphics.Add(g);
                        foreach (PointCollection PC in (g.Geometry as Polygon).Rings)
                        {
                            TargetGon.Rings.Add(PC);
                        }
                        continue;
                    }

                    // An envelope is converted to a polygon, and its rings join the polygon group.
                    if (g.Geometry is Envelope)
                    {
                        GetGeometryGroup(GraphicType.Polygon, out TmpGeometry, out TargetGraphics);
                        Polygon TargetGon = TmpGeometry as Polygon;

                        TargetGraphics.Add(g);
                        foreach (PointCollection PC in (g.Geometry as Envelope).ToPolygon().Rings)
                        {
                            TargetGon.Rings.Add(PC);
                        }
                        continue;
                    }
                }
            }
            catch (Exception e)
            {
                // The failure is reported, but Merge still builds output from whatever groups were
                // filled before the exception.
                NotifyTaskFailed(new BasicTaskFailedEventArgs(e.Message));
            }
        }

        /// <summary>
        /// Creates the group's entries on first use and hands back both the combined geometry and
        /// the list of source graphics through out parameters; the return value repeats GGroup, and
        /// callers ignore it.
        /// </summary>
        private Geometry GetGeometryGroup(GraphicType GType, out Geometry GGroup, out List<Graphic> GList)
        {
            GGroup = null;
            GList = null;

            switch (GType)
            {
                case GraphicType.MultiPoint:
                    {
                        if (!_OutGeometries.ContainsKey(GraphicType.MultiPoint))
                        {
                            _InGraphics.Add(GraphicType.MultiPoint, new List<Graphic>());
                            _OutGeometries.Add(GraphicType.MultiPoint, new MultiPoint());
                        }

                        GGroup = _OutGeometries[GraphicType.MultiPoint];
                        GList = _InGraphics[GraphicType.MultiPoint];
                    }
                    break;

                case GraphicType.Polyline:
                    {
                        if (!_OutGeometries.ContainsKey(GraphicType.Polyline))
                        {
                            _InGraphics.Add(GraphicType.Polyline, new List<Graphic>());
                            _OutGeometries.Add(GraphicType.Polyline, new Polyline());
                        }

                        GGroup = _OutGeometries[GraphicType.Polyline];
                        GList = _InGraphics[GraphicType.Polyline];
                    }
                    break;

                case GraphicType.Polygon:
                    {
                        if (!_OutGeometries.ContainsKey(GraphicType.Polygon))
                        {
                            _InGraphics.Add(GraphicType.Polygon, new List<Graphic>());
                            _OutGeometries.Add(GraphicType.Polygon, new Polygon());
                        }

                        GGroup = _OutGeometries[GraphicType.Polygon];
                        GList = _InGraphics[GraphicType.Polygon];
                    }
                    break;
            }

            return GGroup;
        }

    }
}
