/*
 * Wraps geometry operations (cut, difference, intersect, simplify, trim/extend) as units that
 * gather their input graphics and then start the matching task. Each unit collects its input in
 * the constructor, either from the map's current selection and edit layer or from lists the caller
 * passes in. Execute checks that input and reports a problem through NotifyTaskFailed, returning
 * before any task is created. When the input is usable, Execute creates the task, attaches
 * TaskCompleted and TaskFailed handlers before starting it, and sends failures to the inherited
 * Task_TaskFailed.
 */
using Solvelin.WebGIS.Kernel.Map;
using System;
using System.Collections.Generic;
using System.Linq;

using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using System.Windows;
using ESRI.ArcGIS.Client.Tasks;
using System.Windows.Controls;
using Solvelin.WebGIS.Kernel.GService.Result;
using Solvelin.WebGIS.Kernel.GService.GeometryTask;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;

namespace Solvelin.WebGIS.Kernel.MapDrawManagement.GeometryTask.Unit
{
    /// <summary>
    /// Cuts a set of graphics with a polyline.
    /// </summary>
    public class CutDefaultUnit : BasicUnit
    {
        /// <summary>
        /// Graphics to be cut; an empty list makes Execute fail without creating a task.
        /// </summary>
        private List<Graphic> _Graphics = new List<Graphic>();
        private Polyline _Cutter;

        public CutDefaultUnit(MapProxy Map, Polyline Cutter)
            : base(Map)
        {
            this._Cutter = Cutter;
            // Wraps the cutter in a temporary Graphic because GetTouchedGraphics takes graphics
            // rather than bare geometry.
            Graphic G = new Graphic { Geometry = Cutter };

            // The flag passed along is true only when at least one graphic is currently selected
            // on the map.
            _Graphics = GetTouchedGraphics(new List<Graphic> { G }, (Map.GraphicsManager.SelectedGraphics.Count > 0));
        }

        /// <summary>
        /// Uses the caller's list of graphics as is, without looking at the map selection.
        /// </summary>
        public CutDefaultUnit(MapProxy Map, List<Graphic> Graphics, Polyline Cutter)
            : base(Map)
        {
            this._Graphics = Graphics;
            this._Cutter = Cutter;
        }

        internal override void Execute()
        {

            if (_Graphics.Count == 0)
            {
                NotifyTaskFailed(new BasicTaskFailedEventArgs("Nejsou vybrány zákresy."));
                return;
            }

            CutDefaultTask T = new CutDefaultTask();
            // Both handlers are attached before Cut is called, so results or errors raised during
            // the call are not missed.
            T.TaskCompleted += new EventHandler<BasicTaskEventArgs>(Task_TaskCompleted);
            T.TaskFailed += new EventHandler<BasicTaskFailedEventArgs>(Task_TaskFailed);
            T.Cut(_Graphics, _Cutter);
        }

        private void Task_TaskCompleted(object sender, BasicTaskEventArgs e)
        {
        }
    }

    /// <summary>
    /// Subtracts one chosen graphic's geometry from other graphics of the same geometry type in the
    /// edit layer.
    /// </summary>
    public class DifferenceUnit : BasicUnit
    {
        private List<Graphic> _Graphics = new List<Graphic>();
        private Graphic _Cutter;
        private GraphicCollection _MapGraphics;

        /// <summary>
        /// Takes the cutter from the selection only when exactly one graphic is selected; with zero
        /// or several it stays null and Execute fails.
        /// </summary>
        public DifferenceUnit(MapProxy Map) : base(Map)
        {
            if (Map.GraphicsManager.SelectedGraphics.Count == 1)
            {
                _Cutter = Map.GraphicsManager.SelectedGraphics[0];
            }

            // The edit layer's graphics are kept here and only searched for targets when Execute
            // runs.
            _MapGraphics = Map.GLEdit.Graphics;
        }

        public DifferenceUnit(MapProxy Map, Graphic Cutter)
            : base(Map)
        {
            this._Cutter = Cutter;
            _MapGraphics = Map.GLEdit.Graphics;
        }

        internal override void Execute()
        {
            if (_Cutter == null)
            {
                NotifyTaskFailed(new BasicTaskFailedEventArgs("Není vybrán právě jeden zákres."));
                return;
            }

            // Targets are collected only after the cutter is known to exist, because
            // SetTargetGraphics reads the cutter's geometry type.
            SetTargetGraphics();

            if (_Graphics.Count == 0)
            {
                NotifyTaskFailed(new BasicTaskFailedEventArgs("Vybraný zákres neprotíná jiné zákresy stejného typu."));
                return;
            }

            DifferenceTask T = new DifferenceTask();
            T.TaskCompleted += new EventHandler<BasicTaskEventArgs>(Task_TaskCompleted);
            T.TaskFailed += new EventHandler<BasicTaskFailedEventArgs>(Task_TaskFailed);
            T.Execute(_Graphics, _Cutter.Geometry);
        }

        /// <summary>
        /// Adds each edit-layer graphic whose geometry has exactly the same runtime type as the
        /// cutter's, skipping the cutter itself. For example, a polygon cutter picks up only
        /// polygon graphics and ignores polylines and points. Whether the shapes actually overlap
        /// is not checked here.
        /// </summary>
        private void SetTargetGraphics()
        {
            Type T = _Cutter.Geometry.GetType();
            foreach (Graphic G in _MapGraphics)
            {
                if (G != _Cutter && G.Geometry.GetType() == T) { _Graphics.Add(G); }
            }
        }

        private void Task_TaskCompleted(object sender, BasicTaskEventArgs e)
        {
        }
    }

    /// <summary>
    /// Intersects other graphics of the same geometry type in the edit layer with one chosen
    /// graphic.
    /// </summary>
    public class IntersectUnit : BasicUnit
    {
        private List<Graphic> _Graphics = new List<Graphic>();
        private Graphic _Cutter;
        private GraphicCollection _MapGraphics;


        /// <summary>
        /// As in DifferenceUnit, the cutter is set only when exactly one graphic is selected.
        /// </summary>
        public IntersectUnit(MapProxy Map) : base(Map)
        {
            if (Map.GraphicsManager.SelectedGraphics.Count == 1)
            {
                _Cutter = Map.GraphicsManager.SelectedGraphics[0];
            }

            _MapGraphics = Map.GLEdit.Graphics;
        }

        public IntersectUnit(MapProxy Map, Graphic Cutter)
            : base(Map)
        {
            this._Cutter = Cutter;
            _MapGraphics = Map.GLEdit.Graphics;
        }

        internal override void Execute()
        {
            if (_Cutter == null)
            {
                NotifyTaskFailed(new BasicTaskFailedEventArgs("Není vybrán právě jeden zákres."));
                return;
            }

            SetTargetGraphics();

            if (_Graphics.Count == 0)
            {
                NotifyTaskFailed(new BasicTaskFailedEventArgs("Vybraný zákres neprotíná jiné zákresy stejného typu."));
                return;
            }

            IntersectTask T = new IntersectTask();
            T.TaskCompleted += new EventHandler<BasicTaskEventArgs>(Task_TaskCompleted);
            T.TaskFailed += new EventHandler<BasicTaskFailedEventArgs>(Task_TaskFailed);
            // The list of targets goes first and the cutter's geometry second.
            T.Intersect(_Graphics, _Cutter.Geometry);
        }

        /// <summary>
        /// Uses the same exact-type filter as DifferenceUnit, so targets must share the cutter's
        /// concrete geometry class.
        /// </summary>
        private void SetTargetGraphics()
        {
            Type T = _Cutter.Geometry.GetType();
            foreach (Graphic G in _MapGraphics)
            {
                if (G != _Cutter && G.Geometry.GetType() == T) { _Graphics.Add(G); }
            }
        }

        private void Task_TaskCompleted(object sender, BasicTaskEventArgs e)
        {
        }
    }

    /// <summary>
    /// Simplifies a list of graphics.
    /// </summary>
    public class SimplifyUnit : BasicUnit
    {
        private List<Graphic> _Graphics = new List<Graphic>();

        public SimplifyUnit(MapProxy Map) : base(Map)
        {
            // Collects the graphics through the inherited GetGraphics.
            _Graphics = GetGraphics();
        }

        public SimplifyUnit(MapProxy Map, List<Graphic> Graphics)
            : base(Map)
        {
            this._Graphics = Graphics;
        }

        internal override void Execute()
        {
            if (_Graphics.Count == 0)
            {
                NotifyTaskFailed(new BasicTaskFailedEventArgs("Nejsou vybrány zákresy."));
                return;
            }

            SimplifyTask T = new SimplifyTask();
            T.TaskCompleted += new EventHandler<BasicTaskEventArgs>(Task_TaskCompleted);
            T.TaskFailed += new EventHandler<BasicTaskFailedEventArgs>(Task_TaskFailed);
            T.Simplify(_Graphics);
        }

        private void Task_TaskCompleted(object sender, BasicTaskEventArgs e)
        {
        }
    }

    /// <summary>
    /// Trims or extends lines of interest against a set of fixed lines.
    /// </summary>
    class TrimExtendUnit : BasicUnit
    {
        List<Graphic> _Graphics = new List<Graphic>();
        List<Graphic> _Target;

        /// <summary>
        /// Each selected graphic that is not in Targets becomes a line to adjust. A selected
        /// graphic that is also a target stays only a target.
        /// </summary>
        public TrimExtendUnit(MapProxy Map, List<Graphic> Targets) : base(Map)
        {
            this._Target = Targets;

            foreach (Graphic G in Map.GraphicsManager.SelectedGraphics)
            {
                if (!(_Target.Contains(G))) {_Graphics.Add(G);}
            }
        }

        public TrimExtendUnit(MapProxy Map, List<Graphic> Targets, List<Graphic> Graphics)
            : base(Map)
        {
            this._Target = Targets;            
            this._Graphics = Graphics;
        }

        internal override void Execute()
        {
            // Each list is checked twice: first for null, then for whether it yields any polylines
            // once non-polyline graphics are filtered out.
            if (_Target == null)
            {
                NotifyTaskFailed(new BasicTaskFailedEventArgs("Nejsou definovány stabilní linie."));
                return;
            }

            List<Polyline> T = GeometryHelper.GetPolylinesFromGraphics(_Target);
            if (T.Count == 0)
            {
                NotifyTaskFailed(new BasicTaskFailedEventArgs("Nejsou definovány stabilní linie."));
                return;
            }


            if (_Graphics == null)
            {
                NotifyTaskFailed(new BasicTaskFailedEventArgs("Nejsou definovány zájmové linie."));
                return;
            }

            List<Polyline> U = GeometryHelper.GetPolylinesFromGraphics(_Graphics);
            if (U.Count == 0)
            {
                NotifyTaskFailed(new BasicTaskFailedEventArgs("Nejsou definovány zájmové linie."));
                return;
            }

            TrimExtendTask giTask = new TrimExtendTask();
            giTask.TaskCompleted += new EventHandler<BasicTaskEventArgs>(Task_TaskCompleted);
            giTask.TaskFailed += new EventHandler<BasicTaskFailedEventArgs>(Task_TaskFailed);
            // The fixed polylines go first and the polylines to adjust second.
            giTask.TrimExtend(T, U);
        }

        private void Task_TaskCompleted(object sender, BasicTaskEventArgs e)
        {
        }
    }
}
