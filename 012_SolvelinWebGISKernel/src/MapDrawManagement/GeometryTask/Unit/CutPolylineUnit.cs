/*
 * Cuts target polylines with cutter polylines through CutPolylineTask and swaps the results onto
 * the map. When only cutters are given, the targets are the selected polylines that intersect a
 * cutter, falling back to all edit-layer polylines that intersect one. Execute fails only when no
 * cutter polylines remain; an empty target list still runs the task.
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
    public class CutPolylineUnit : BasicUnit
    {
        public CutPolylineUnit(MapProxy Map, Graphic Cutter)
            : this(Map, new List<Graphic>() { Cutter })
        { }

        public bool IncludeCutter { get; set; }

        private List<Graphic> _Graphics = new List<Graphic>();
        private List<Graphic> _Cutters = new List<Graphic>();

        public CutPolylineUnit(MapProxy Map, List<Graphic> Cutters)
            : base(Map)
        {
            _Cutters = GeometryHelper.GetPolylineGraphics(Cutters);
            
            // Example: with two polylines selected but neither crossing the cutter, this returns
            // an empty list and the next search covers every edit-layer graphic.
            _Graphics = GetTouchedGraphics(_Cutters, true);

            if (_Graphics.Count == 0)
            {
                _Graphics = GetTouchedGraphics(_Cutters, false);
            }
        }

        public CutPolylineUnit(MapProxy Map, List<Graphic> Graphics, Graphic Cutter)
            : this(Map, Graphics, new List<Graphic>() { Cutter })
        { }

        public CutPolylineUnit(MapProxy Map, List<Graphic> Graphics, List<Graphic> Cutters)
            : base(Map)
        {
            _Cutters = GeometryHelper.GetPolylineGraphics(Cutters);
            _Graphics = GeometryHelper.GetPolylineGraphics(Graphics);
        }

        internal override void Execute()
        {
            if (_Cutters.Count == 0)
            {
                NotifyTaskFailed(new Solvelin.WebGIS.Kernel.GService.Result.BasicTaskFailedEventArgs("Nejsou vybrány dělicí linie.", null));
                return;
            }

            CutPolylineTask task = new CutPolylineTask();
            task.IncludeCutter = IncludeCutter;
            Task_TaskCompleted(task.Cut(_Graphics, GeometryHelper.GetPolylineGraphics(_Cutters)));
        }

        private void Task_TaskCompleted(TaskResult Result)
        {
            DeleteAffectedGraphics(Result);

            DrawGraphics(Result);

            NotifyTaskCompleted(new Solvelin.WebGIS.Kernel.GService.Result.BasicTaskEventArgs(Result, string.Format("Počet zákresů: {0}", Result.OutputCount)));
        }
    }
}
