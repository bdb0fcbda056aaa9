using System;
using System.Collections.Generic;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;
using Solvelin.WebGIS.Kernel.GService.Result;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Kernel.GService.GeometryTask
{
    /// <summary>
    /// Standard task for snap geometry
    /// </summary>
    /// <remarks>This task does not use GP or MapService, all work is done locally</remarks>
    public class SnapTask : BasicTask
    {
        /// <summary>
        /// Searches for points of geometry penetrating into snap cirle of referenced points and snap them
        /// </summary>
        /// <param name="Graphics">Geometries to process</param>
        /// <param name="SnapDistance">Snap distancce</param>
        /// <param name="ReferenceGraphics">Reference geometries</param>
        /// <param name="SnapEdgesOnly">Snaps curve edges only, not inner node in curve (e.g. does not snap middle node of curve while snaps start/end node if snap to curve is enabled) </param>
        public TaskResult Snap(List<Graphic> Graphics, double SnapDistance, List<Graphic> ReferenceGraphics, bool SnapEdgesOnly)
        {
            TaskResult Result = new TaskResult();
            List<XGeometry> RefGs = new List<XGeometry>();

            foreach (Graphic g in ReferenceGraphics)
            {
                RefGs.Add(new XGeometry(g.Geometry));
            }

            try
            {
                foreach (Graphic g in Graphics)
                {
                    XGeometry XG = new XGeometry(g.Geometry);

                    foreach (XGeometry xg in RefGs)
                    {
                        XG.FindPointsAtDistance(xg, SnapDistance, SnapEdgesOnly);
                    }

                    XG.FindPointsAtDistance(XG, SnapDistance, SnapEdgesOnly);

                    if (XG.HasAltMembers) //produce result only if there is something to snap
                    {
                        g.Geometry = GeometryFactory.CreateGeometry(XG);

                        TaskResultUnit TRU = new TaskResultUnit();

                        TRU.Input.Add(g);
                        TRU.Output.Add(g);
                        Result.Add(TRU);
                    }
                }
            }
            catch (Exception e)
            {
                NotifyTaskFailed(new BasicTaskFailedEventArgs(e.Message));
            }

            return Result;
        }
    }
}
