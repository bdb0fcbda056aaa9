/*
 * Explodes graphics, taken from the current selection or a supplied list, through ExplodeTask,
 * then deletes the inputs of each changed result unit, draws its outputs and reports the output
 * count. Execute fails without running the task when the list is empty.
 */
using System.Collections.Generic;

using ESRI.ArcGIS.Client;

using Solvelin.WebGIS.Kernel.GService.GeometryTask;
using Solvelin.WebGIS.Kernel.GService.Result;
using Solvelin.WebGIS.Kernel.Map;

namespace Solvelin.WebGIS.Kernel.MapDrawManagement.GeometryTask.Unit
{
    public class ExplodeUnit : BasicUnit
    {
        private List<Graphic> _Graphics = new List<Graphic>();

        public ExplodeUnit(MapProxy Map)
            : base(Map)
        {
            // The selection is read once here, and graphics with a null geometry are already
            // excluded by GetGraphics.
            _Graphics = GetGraphics(true);
        }

        public ExplodeUnit(MapProxy Map, List<Graphic> Graphics)
            : base(Map)
        {
            _Graphics = Graphics;
        }

        internal override void Execute()
        {
            if (_Graphics.Count == 0)
            {
                NotifyTaskFailed(new Solvelin.WebGIS.Kernel.GService.Result.BasicTaskFailedEventArgs("Nejsou vybrány zákresy.", null));
                return;
            }

            ExplodeTask t = new ExplodeTask();
            Task_TaskCompleted(t.Explode(_Graphics));
        }

        private void Task_TaskCompleted(TaskResult Result)
        {
            DeleteAffectedGraphics(Result);

            DrawGraphics(Result);

            NotifyTaskCompleted(new Solvelin.WebGIS.Kernel.GService.Result.BasicTaskEventArgs(Result, string.Format("Počet zákresů: {0}", Result.OutputCount)));
        }
    }
}
