/*
 * Wraps geometry-service operations as tasks. Cut, intersect, simplify and trim-extend each pass
 * the graphics to the service's asynchronous call and report through BasicTask's Service_Completed
 * and Service_Failed handlers, while DifferenceTask returns a result directly. TrimExtendTask
 * chains one service call per target line and feeds each call's output polylines into the next
 * call.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Tasks;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;
using Solvelin.WebGIS.Kernel.GService.Result;

namespace Solvelin.WebGIS.Kernel.GService.GeometryTask
{
    /// <summary>
    /// Cuts geometries by line
    /// </summary>
    public class CutDefaultTask : BasicTask
    {
        /// <summary>
        /// Cuts geometries by line
        /// </summary>
        /// <param name="Graphics">Geometries to process</param>
        /// <param name="Cutter">Cutter</param>
        public void Cut(List<Graphic> Graphics, Polyline Cutter)
        {
            // Removing the handlers before adding them keeps a single subscription when Cut is
            // called repeatedly on one instance, so a completion is not reported twice.
            this.GService.CutCompleted -= Service_Completed;
            this.GService.Failed -= this.Service_Failed;
            this.GService.CutCompleted += Service_Completed;
            this.GService.Failed += this.Service_Failed;

            try
            {
                // Only errors thrown while starting the request are caught here; the outcome
                // arrives later through the subscribed handlers.
                this.GService.CutAsync(Graphics, Cutter);
            }
            catch (System.Exception e)
            {
                this.NotifyTaskFailed(new BasicTaskFailedEventArgs(e.Message));
            }
        }
    }

    /// <summary>
    /// Difference of geometries
    /// </summary>
    public class DifferenceTask : BasicTask
    {
        /// <summary>
        /// Computes difference of geometries
        /// </summary>
        /// <param name="Graphics">Geometries to process</param>
        /// <param name="Cutter">Geometry subtracted</param>
        /// <returns>Task result</returns>
        public TaskResult Execute(List<Graphic> Graphics, Geometry Cutter)
        {
            this.Difference(Graphics, Cutter);

            TaskResult Result = new TaskResult();
            return Result;
        }

        private void Difference(List<Graphic> Graphics, Geometry Cutter)
        {
        }
    }

    /// <summary>
    /// Intersects geometries
    /// </summary>
    public class IntersectTask : BasicTask
    {
        /// <summary>
        /// Intersects geometries
        /// </summary>
        /// <param name="Graphics">Intersected geometries</param>
        /// <param name="Cutter">Geometry intersecting with (usualy polygon)</param>
        public void Intersect(List<Graphic> Graphics, Geometry Cutter)
        {
            // Uses the same remove-then-add pattern as Cut, so repeated calls do not stack
            // handlers.
            this.GService.IntersectCompleted -= Service_Completed;
            this.GService.Failed -= this.Service_Failed;
            this.GService.IntersectCompleted += Service_Completed;
            this.GService.Failed += this.Service_Failed;

            try
            {
                this.GService.IntersectAsync(Graphics, Cutter);
            }
            catch (System.Exception e)
            {
                this.NotifyTaskFailed(new BasicTaskFailedEventArgs(e.Message));
            }
        }
    }

    /// <summary>
    /// Simplifies geometries
    /// </summary>
    public class SimplifyTask : BasicTask
    {
        /// <summary>
        /// Simlifies geometries
        /// </summary>
        /// <param name="Graphics">Geometries to simplify</param>
        public void Simplify(List<Graphic> Graphics)
        {
            this.GService.SimplifyCompleted -= Service_Completed;
            this.GService.Failed -= this.Service_Failed;
            this.GService.SimplifyCompleted += Service_Completed;
            this.GService.Failed += this.Service_Failed;

            try
            {
                // The results come back through Service_Completed once SimplifyCompleted fires.
                this.GService.SimplifyAsync(Graphics);
            }
            catch (System.Exception e)
            {
                this.NotifyTaskFailed(new BasicTaskFailedEventArgs(e.Message));
            }
        }
    }

    /// <summary>
    /// Extends line to target line
    /// </summary>
    public class TrimExtendTask : BasicTask
    {
        /// <summary>
        /// Target lines, processed in order with one service call each.
        /// </summary>
        private List<Polyline> _Targets;
        /// <summary>
        /// Index of the next target to send; it is advanced before the request starts, so on
        /// completion it equals the number of targets already used.
        /// </summary>
        private int _CurrentID;

        public TrimExtendTask()
        {
            // Handlers are attached once per instance here rather than on each call, so TrimExtend
            // can be called again without adding duplicates.
            this.GService.TrimExtendCompleted += GService_TrimExtendCompleted;
            this.GService.Failed += this.Service_Failed;
        }

        /// <summary>
        /// Extends lines to target line
        /// </summary>
        /// <param name="Targets">Target lines</param>
        /// <param name="Geometries">Polylines to extend</param>
        public void TrimExtend(List<Polyline> Targets, List<Polyline> Geometries)
        {
            _Targets = Targets;
            // Resets the chain so that a new call starts from the first target.
            _CurrentID = 0;
            this.TrimExtend(Geometries);
        }

        private void TrimExtend(List<Polyline> Geometries)
        {
            Polyline PL = _Targets[_CurrentID];
            _CurrentID++;

            try
            {
                this.GService.TrimExtendAsync(Geometries, PL, CurveExtension.DefaultCurveExtension);
            }
            catch (System.Exception e)
            {
                this.NotifyTaskFailed(new BasicTaskFailedEventArgs(e.Message));
            }
        }

        private void GService_TrimExtendCompleted(object sender, GraphicsEventArgs e)
        {
            // With two targets, the first call sends target 0 and sets the index to 1; its
            // completion sees 1 < 2 and sends target 1, setting the index to 2; the second
            // completion sees 2 == 2 and reports the final result.
            if (_CurrentID == _Targets.Count) //all target done
            {
                this.Service_Completed(sender, e);
            }
            else
            {
                // The service's output for the previous target becomes the input lines for the
                // next target.
                List<Polyline> PLs = GeometryHelper.GetPolylinesFromGraphics(e.Results);
                this.TrimExtend(PLs);
            }
        }
    }
}
