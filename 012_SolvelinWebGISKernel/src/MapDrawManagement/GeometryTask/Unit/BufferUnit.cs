/*
 * Buffers graphics by distances through BufferTask and adds the buffers to the map. Input comes
 * from the current selection, a single graphic, or caller-supplied lists. Execute fails early when
 * there are no graphics; otherwise the task result goes straight into Task_TaskCompleted, which
 * optionally deletes the source graphics, draws the changed result units and reports the output
 * count.
 */
using System.Collections.Generic;

using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;

using Solvelin.WebGIS.Kernel.GService.GeometryTask;
using Solvelin.WebGIS.Kernel.GService.Result;
using Solvelin.WebGIS.Kernel.Map;

namespace Solvelin.WebGIS.Kernel.MapDrawManagement.GeometryTask.Unit
{
    public class BufferUnit : BasicUnit
    {
        public bool UnionResults { set; get; }
        public bool ResultsAsPolyline { set; get; }

        public bool RemoveSourceGraphics { set; get; }
        
        private List<Graphic> _Graphics = new List<Graphic>();
        private List<double> _Distances = new List<double>();

        /// <summary>
        /// Captures the selection at construction, so changes to the selection before Execute are
        /// not seen; a single distance is stored.
        /// </summary>
        public BufferUnit(MapProxy Map, double Distance)
            : base(Map)
        {
            _Distances.Add(Distance);
            _Graphics = GetGraphics(true);
        }

        public BufferUnit(MapProxy Map, Graphic Graphic, double Distance)
            : base(Map)
        {
            _Graphics.Add(Graphic);
            _Distances.Add(Distance);
        }

        /// <summary>
        /// Both lists are stored by reference, so later changes by the caller are visible to
        /// Execute.
        /// </summary>
        public BufferUnit(MapProxy Map, List<Graphic> Graphics, List<double> Distances)
            : base(Map)
        {
            _Graphics = Graphics;
            _Distances = Distances;
        }

        internal override void Execute()
        {
            if (_Graphics.Count == 0)
            {
                NotifyTaskFailed(new Solvelin.WebGIS.Kernel.GService.Result.BasicTaskFailedEventArgs("Nejsou vybrány zákresy.", null));
                return;
            }

            BufferTask task = new BufferTask();
            task.ResultsAsPolyline = ResultsAsPolyline;
            task.UnionResults = UnionResults;
            Task_TaskCompleted(task.CreateBuffer(_Graphics, _Distances));
        }

        private void Task_TaskCompleted(TaskResult Result)
        {
            // RemoveSourceGraphics defaults to false, so source graphics stay on the map unless
            // the caller sets it.
            if (RemoveSourceGraphics)
            {
                DeleteOldGraphics(_Graphics);
            }
            
            DrawGraphics(Result);
            
            NotifyTaskCompleted(new GService.Result.BasicTaskEventArgs(Result, string.Format("Počet bufferů: {0}", Result.OutputCount)));
        }
    }
}
