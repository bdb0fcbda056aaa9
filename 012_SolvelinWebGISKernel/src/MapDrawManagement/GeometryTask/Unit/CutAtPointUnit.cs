/*
 * Cuts polyline graphics within an envelope area through CutAtPointTask, then swaps the cut
 * graphics on the map. The polylines come either from the graphics the manager finds for the
 * area's geometry or from a supplied list, filtered to polylines in both cases. Execute requires
 * the area to exist and to be an Envelope and at least one polyline to remain before it runs the
 * task. The result then drives deletion of changed inputs, drawing of outputs and a completion
 * message with the output count.
 */
using System.Collections.Generic;

using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Tasks;

using Solvelin.WebGIS.Kernel.GService.GeometryTask;
using Solvelin.WebGIS.Kernel.GService.Result;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;
using Solvelin.WebGIS.Kernel.Map;

namespace Solvelin.WebGIS.Kernel.MapDrawManagement.GeometryTask.Unit
{
    public class CutAtPointUnit : BasicUnit
    {
        private Graphic _DefArea;
        private List<Graphic> _Graphics = new List<Graphic>();

        /// <summary>
        /// DefArea must be non-null here because its geometry is read at once; the null check in
        /// Execute only helps with the other constructor.
        /// </summary>
        public CutAtPointUnit(MapProxy Map, Graphic DefArea)
            : base(Map)
        {
            _Graphics = GeometryHelper.GetPolylineGraphics(Map.GraphicsManager.GetGraphicByGeometry(DefArea.Geometry));
            _DefArea = DefArea;
        }

        public CutAtPointUnit(MapProxy Map, List<Graphic> Graphics, Graphic DefArea)
            : base(Map)
        {
            _Graphics = GeometryHelper.GetPolylineGraphics(Graphics);
            _DefArea = DefArea;
        }

        internal override void Execute()
        {
            if (_DefArea == null || !(_DefArea.Geometry is Envelope))
            {
                NotifyTaskFailed(new GService.Result.BasicTaskFailedEventArgs("Není definován prostor pro dělení.", null));
                return;
            }
            
            if (_Graphics.Count == 0)
            {
                NotifyTaskFailed(new GService.Result.BasicTaskFailedEventArgs("Nejsou vybrány zákresy.", null));
                return;
            }

            CutAtPointTask task = new CutAtPointTask();
            Task_TaskCompleted(task.Cut(_Graphics, (Envelope)_DefArea.Geometry));
        }

        private void Task_TaskCompleted(TaskResult Result)
        {
            // Inputs of changed units are deleted before DrawGraphics replaces their Output lists.
            DeleteAffectedGraphics(Result);

            DrawGraphics(Result);

            NotifyTaskCompleted(new Solvelin.WebGIS.Kernel.GService.Result.BasicTaskEventArgs(Result, string.Format("Počet zákresů: {0}", Result.OutputCount)));
        }
    }
}
