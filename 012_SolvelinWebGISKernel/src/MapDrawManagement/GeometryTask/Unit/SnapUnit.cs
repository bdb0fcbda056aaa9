/*
 * Snaps one target geometry to the other graphics on the map within a distance, through SnapTask.
 * When only a geometry is given it is wrapped in a new Graphic. The reference graphics are all
 * edit-layer graphics filtered against the target and are captured at construction. On completion
 * only the target is deleted, and only if its geometry fails validation.
 */
using System.Collections.Generic;

using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;

using Solvelin.WebGIS.Kernel.GService.GeometryTask;
using Solvelin.WebGIS.Kernel.GService.Result;
using Solvelin.WebGIS.Kernel.Map;

namespace Solvelin.WebGIS.Kernel.MapDrawManagement.GeometryTask.Unit
{
    public class SnapUnit : BasicUnit
    {
        private double _SnapDistance;
        private bool _SnapEdgesOnly;

        public SnapUnit(MapProxy Map, Geometry TargetGeometry, double SnapDistance, bool SnapEdgesOnly)
            : this(Map, new Graphic() { Geometry = TargetGeometry }, SnapDistance, SnapEdgesOnly)
        {
        }

        public SnapUnit(MapProxy Map, Graphic TargetGraphic, double SnapDistance, bool SnapEdgesOnly)
            : base(Map)
        {
            _SnapDistance = SnapDistance;

            _Graphics.Add(TargetGraphic);
            // _Graphics and _ReferenceGraphics are set by their field initializers, which run
            // before this constructor body even though they are declared below it.
            _ReferenceGraphics = GetGraphics(false, _Graphics);

            _SnapEdgesOnly = SnapEdgesOnly;
        }

        private List<Graphic> _Graphics = new List<Graphic>(), _ReferenceGraphics = new List<Graphic>();

        internal override void Execute()
        {
            if (_Graphics.Count == 0)
            {
                NotifyTaskFailed(new Solvelin.WebGIS.Kernel.GService.Result.BasicTaskFailedEventArgs("Nejsou vybrány zákresy ke 'snapování'.", null));
                return;
            }

            // A distance of 0 passes this check; only values below zero fail.
            if (_SnapDistance < 0)
            {
                NotifyTaskFailed(new Solvelin.WebGIS.Kernel.GService.Result.BasicTaskFailedEventArgs("Chybně zvolená 'snapovací vzdálenost'.", null));
                return;
            }

            SnapTask t = new SnapTask();
            Task_TaskCompleted(t.Snap(_Graphics, _SnapDistance, _ReferenceGraphics, _SnapEdgesOnly));
        }

        /// <summary>
        /// The TaskResult is only passed on in the event args; no result graphics are drawn here.
        /// </summary>
        private void Task_TaskCompleted(TaskResult Result)
        {
            RemoveInvalidGraphics(_Graphics);

            NotifyTaskCompleted(new Solvelin.WebGIS.Kernel.GService.Result.BasicTaskEventArgs(Result, "Snap completed"));
        }
    }
}
