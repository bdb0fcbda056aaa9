/*
 * A list of task result units, each pairing input graphics with the output graphics produced for
 * them.
 */
using System.Collections.Generic;

namespace Solvelin.WebGIS.Kernel.GService.Result
{
    public class TaskResult : List<TaskResultUnit>
    {
        public int OutputCount 
        { 
            get 
            { 
                return GetOutputCount(); 
            } 
        }

        /// <summary>
        /// Recomputes on every read by summing each unit's Output count; an empty list gives 0.
        /// </summary>
        private int GetOutputCount()
        {
            int i = 0;
            foreach (TaskResultUnit U in this)
            {
                i += U.Output.Count;
            }
            return i;
        }
    }

    public class TaskResultUnit
    {
        public List<ESRI.ArcGIS.Client.Graphic> Input = new List<ESRI.ArcGIS.Client.Graphic>();
        public List<ESRI.ArcGIS.Client.Graphic> Output = new List<ESRI.ArcGIS.Client.Graphic>();
    }
}
