/*
 * Generalizes graphics within an envelope area through GeneralizeAreaTask. Targets are the
 * graphics the manager finds for the area's geometry, with no polyline filter, or a supplied list.
 * Unlike the cut units, completion neither deletes changed inputs nor draws outputs: it only
 * deletes any input graphic whose geometry fails validation after the task and reports a fixed
 * message.
 */
using System.Collections.Generic;

using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;

using Solvelin.WebGIS.Kernel.GService.GeometryTask;
using Solvelin.WebGIS.Kernel.GService.Result;
using Solvelin.WebGIS.Kernel.Map;

namespace Solvelin.WebGIS.Kernel.MapDrawManagement.GeometryTask.Unit
{
    public class GeneralizeAreaUnit : BasicUnit
    {
        private Graphic _DefArea;
        private List<Graphic> _Graphics = new List<Graphic>();

        public GeneralizeAreaUnit(MapProxy Map, Graphic DefArea)
            : base(Map)
        {
            // DefArea must be non-null here because its geometry is read at once.
            _Graphics = Map.GraphicsManager.GetGraphicByGeometry(DefArea.Geometry);
            _DefArea = DefArea;
        }

        public GeneralizeAreaUnit(MapProxy Map, List<Graphic> Graphics, Graphic DefArea)
            : base(Map)
        {
            _Graphics = Graphics;
            _DefArea = DefArea;
        }

        internal override void Execute()
        {
            if (_DefArea == null || !(_DefArea.Geometry is Envelope))
            {
                NotifyTaskFailed(new Solvelin.WebGIS.Kernel.GService.Result.BasicTaskFailedEventArgs("Není definován prostor pro generalizaci.", null));
                return;
            }
            
            if (_Graphics.Count == 0)
            {
                NotifyTaskFailed(new Solvelin.WebGIS.Kernel.GService.Result.BasicTaskFailedEventArgs("Nejsou vybrány zákresy.", null));
                return;
            }

            GeneralizeAreaTask task = new GeneralizeAreaTask();
            Task_TaskCompleted(task.Generalize(_Graphics, (Envelope)_DefArea.Geometry));
        }

        /// <summary>
        /// The TaskResult is only passed on in the event args; nothing here adds its outputs to the
        /// map.
        /// </summary>
        private void Task_TaskCompleted(TaskResult Result)
        {
            RemoveInvalidGraphics(_Graphics);

            NotifyTaskCompleted(new Solvelin.WebGIS.Kernel.GService.Result.BasicTaskEventArgs(Result, "Generalize completed."));
        }
    }
}
