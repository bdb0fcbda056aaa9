/*
 * Abstract base for map editing operations: a subclass gathers input graphics, runs a geometry
 * task in Execute, then uses the protected helpers here to delete replaced graphics, draw results
 * and raise TaskCompleted or TaskFailed. Every helper goes through Map.GraphicsManager for
 * selection, deletion and adding. Graphics are read either from the current selection or from
 * Map.GLEdit, and GetGraphics stamps each returned geometry with the map's spatial reference, so
 * reading changes the live graphics. DrawGraphics(TaskResult) rewrites each changed unit's Output
 * to the graphics actually added to the map.
 */
using System;
using System.Collections.Generic;

using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Tasks;

using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;
using Solvelin.WebGIS.Kernel.GService.Result;

namespace Solvelin.WebGIS.Kernel.MapDrawManagement.GeometryTask.Unit
{
    public abstract class BasicUnit
    {
        /// <summary>
        /// Both events are raised synchronously from NotifyTaskCompleted and NotifyTaskFailed; with
        /// no subscribers the notification is dropped.
        /// </summary>
        public event System.EventHandler<BasicTaskEventArgs> TaskCompleted;
        public event System.EventHandler<BasicTaskFailedEventArgs> TaskFailed;

        public MapProxy Map { get; set; }

        public BasicUnit(MapProxy Map)
        {
            this.Map = Map;
        }

        /// <summary>
        /// Each subclass shown here checks its inputs, reports a problem through NotifyTaskFailed
        /// and returns, or runs its task and finishes before returning.
        /// </summary>
        internal abstract void Execute();

        /// <summary>
        /// Can be attached to a task's failure event to re-raise the failure with this unit as the
        /// sender.
        /// </summary>
        protected void Task_TaskFailed(object sender, BasicTaskFailedEventArgs e)
        {
            NotifyTaskFailed(e);
        }

        protected void NotifyTaskCompleted(BasicTaskEventArgs e)
        {
            if (TaskCompleted != null)
                TaskCompleted(this, e);
        }

        protected void NotifyTaskFailed(BasicTaskFailedEventArgs e)
        {
            if (TaskFailed != null)
                TaskFailed(this, e);
        }

        /// <summary>
        /// Returns the polyline graphics on the map (selected only, or all edit-layer graphics)
        /// that intersect any polyline in TGraphics. TGraphics is passed as the exceptions list for
        /// the map search. Every TGraphics entry must hold a Polyline geometry because of the cast
        /// below.
        /// </summary>
        protected List<Graphic> GetTouchedGraphics(List<Graphic> TGraphics, bool SelectedOnly)
        {
            #region Support Variables
            GeometryHelper.GetPolylineGraphics(TGraphics);
            XPolyline XL;

            List<Graphic> AreaGraphics = new List<Graphic>(), GraphicCollection;
            #endregion Support Variables

            if (SelectedOnly)
            {
                GraphicCollection = GeometryHelper.GetPolylineGraphics(GetGraphics(true, TGraphics));
            }
            else
            {
                GraphicCollection = GeometryHelper.GetPolylineGraphics(GetGraphics(false, TGraphics));
            }

            foreach (Graphic g in TGraphics)
            {
                XL = new XPolyline((Polyline)g.Geometry);

                foreach (Graphic g2 in GraphicCollection)
                {
                    // The Contains check keeps each touched graphic once: if cutters A and B both
                    // cross line L, L is added on A's pass and skipped on B's.
                    if ((XL.Intersects(new XPolyline((Polyline)g2.Geometry), false)) &&
                        (!AreaGraphics.Contains(g2)))
                    {
                        AreaGraphics.Add(g2);
                    }
                }
            }

            return AreaGraphics;
        }

        /// <summary>
        /// Both branches differ only in the flag; the map collection is passed through
        /// GeometryHelper.FilterGraphics together with Exceptions.
        /// </summary>
        protected List<Graphic> GetGraphics(bool SelectedOnly, List<Graphic> Exceptions)
        {
            if (SelectedOnly)
            {
                return GeometryHelper.FilterGraphics(GetGraphics(true), Exceptions);
            }

            return GeometryHelper.FilterGraphics(GetGraphics(false), Exceptions);
        }

        /// <summary>
        /// Selected graphics come from the graphics manager, the full set from Map.GLEdit; graphics
        /// with a null geometry are left out of the result.
        /// </summary>
        protected List<Graphic> GetGraphics(bool SelectedOnly)
        {
            IEnumerable<Graphic> GCollection;
            if (SelectedOnly)
                GCollection = Map.GraphicsManager.SelectedGraphics;
            else
                GCollection = Map.GLEdit.Graphics;

            List<Graphic> Result = new List<Graphic>();

            foreach (Graphic g in GCollection)
            {
                if (g.Geometry != null)
                {
                    // Assigns the map's spatial reference to each geometry so later geometry
                    // operations see one reference; this changes the graphic on the map itself,
                    // not a copy.
                    g.Geometry.SpatialReference = Map.Map.SpatialReference;
                    Result.Add(g);
                }
            }
            return Result;
        }

        protected List<Graphic> GetGraphics()
        {
            return GetGraphics(false);
        }

        protected void DeleteOldGraphics(List<Graphic> Graphics)
        {
            foreach (Graphic g in Graphics)
            {
                DeleteGraphicMono(g);
            }
        }

        protected void ClearGraphicSelection()
        {
            Map.GraphicsManager.ClearGraphicSelection();
        }

        /// <summary>
        /// A result unit whose input and output counts differ counts as changed, and all its input
        /// graphics are removed from the map; with equal counts, for example one input and one
        /// output, the inputs stay.
        /// </summary>
        protected void DeleteAffectedGraphics(TaskResult Result)
        {
            foreach (TaskResultUnit m in Result)
            {
                if (m.Input.Count != m.Output.Count)
                {
                    foreach (Graphic g in m.Input)
                    {
                        Map.GraphicsManager.DeleteGraphicMono(g);
                    }
                }
            }
        }

        protected void DeleteSelectedGraphics()
        {
            Map.GraphicsManager.DeleteGraphicMultiple();
        }

        protected void DeleteGraphicMono(Graphic Graphic)
        {
            Map.GraphicsManager.DeleteGraphicMono(Graphic);
        }

        /// <summary>
        /// Deletes each graphic whose geometry fails GeometryValidator.CheckGeometry; the list
        /// passed in is not changed.
        /// </summary>
        protected void RemoveInvalidGraphics(List<Graphic> Graphics)
        {
            foreach (Graphic g in Graphics)
            {
                if (!GeometryValidator.CheckGeometry(g.Geometry))
                {
                    DeleteGraphicMono(g);
                }
            }
        }

        /// <summary>
        /// Old graphics are deleted before the new ones are drawn.
        /// </summary>
        protected void ReplaceGraphics(IList<Graphic> OldGraphics, IList<Graphic> NewGraphics)
        {
            foreach (Graphic g in OldGraphics)
            {
                DeleteGraphicMono(g);
            }

            DrawGraphics(NewGraphics);
        }

        /// <summary>
        /// Clears the selection, then for each changed unit (same count test as
        /// DeleteAffectedGraphics) adds every output geometry to the map and replaces Output with
        /// the graphics added. Geometries that cannot be drawn are dropped, so Output may shrink.
        /// Subclasses call DeleteAffectedGraphics first, because replacing Output here can change
        /// its count and thus the changed-unit test.
        /// </summary>
        protected void DrawGraphics(TaskResult Result)
        {
            Map.GraphicsManager.ClearGraphicSelection();

            foreach (TaskResultUnit m in Result)
            {
                if (m.Input.Count != m.Output.Count)
                {
                    List<Graphic> Temp1 = new List<Graphic>();
                    List<Graphic> Temp2;
                    foreach (Graphic g in m.Output)
                    {
                        Temp2 = DrawGraphic(g.Geometry);

                        if (Temp2 != null)
                        {
                            Temp1.AddRange(Temp2);
                        }
                    }

                    m.Output = Temp1;
                }
            }
        }

        /// <summary>
        /// Return values of DrawGraphic are ignored, so geometries that fail validation and
        /// cleaning are skipped without notice.
        /// </summary>
        protected void DrawGraphics(IList<Graphic> Graphics)
        {
            foreach (Graphic g in Graphics)
            {
                DrawGraphic(g.Geometry);
            }
        }

        protected void DrawGraphics(IList<Polyline> Geometries)
        {
            foreach (Polyline g in Geometries)
            {
                DrawGraphic(g);
            }
        }

        /// <summary>
        /// A geometry that fails CheckGeometry is still added if GeometryHelper.CleanGeometry
        /// returns true for it; otherwise nothing is added and null is returned. On success it
        /// returns the graphics the manager created.
        /// </summary>
        private List<Graphic> DrawGraphic(Geometry Geom)
        {
            bool Proceed = true;

            List<Graphic> Graphics = null;

            if (!GeometryValidator.CheckGeometry(Geom))
            {
                Proceed = false;

                if (GeometryHelper.CleanGeometry(Geom))
                {
                    Proceed = true;
                }
            }

            if (Proceed)
            {
                Graphics = Map.GraphicsManager.AddNewGraphic(Geom);
            }
            return Graphics;
        }
    }
}
