/*
 * Serves as the base for the geometry tasks. It exposes TaskCompleted and TaskFailed, raises them
 * through the Notify methods, and lazily builds a remote GeometryService from the application
 * resources for tasks that use it.
 */
using ESRI.ArcGIS.Client.Tasks;
using System;
using System.Collections.Generic;
using Solvelin.WebGIS.Kernel.GService.Result;
using ESRI.ArcGIS.Client;
namespace Solvelin.WebGIS.Kernel.GService.GeometryTask
{
    public abstract class BasicTask
    {
        #region "Sruktura"
        /// <summary>
        /// The geometry service of the remote tasks, at the address of the application resource
        /// GeometryServiceUrl; made when a remote task first uses it.
        /// </summary>
        protected GeometryService GService
        {
            get { return _GService ?? (_GService = new GeometryService(GetGeometryServiceUrl())); }
        }
        private GeometryService _GService;

        private static string GetGeometryServiceUrl()
        {
            // A resource that is not a string gives null here.
            return System.Windows.Application.Current.Resources["GeometryServiceUrl"] as string;
        }
        
        #endregion

        #region "Eventy"
        public event EventHandler<BasicTaskEventArgs> TaskCompleted;
        public event EventHandler<BasicTaskFailedEventArgs> TaskFailed;
        #endregion
        #region "Vlastnosti"
        internal List<Graphic> UpdatedGraphics
        {
            get { return _UpdatedGraphics; }
            set { _UpdatedGraphics = value; }
        }

        private List<Graphic> _UpdatedGraphics = new List<Graphic>();
        #endregion
        #region "Metody"
        /// <summary>
        /// Left empty, so a remote completion raises no TaskCompleted; only failures are forwarded,
        /// through Service_Failed.
        /// </summary>
        protected void Service_Completed(object sender, TaskEventArgs e) { }
        protected void Service_Failed(object sender, TaskFailedEventArgs e) { NotifyTaskFailed(new BasicTaskFailedEventArgs(e)); }             
        /// <summary>
        /// Both Notify methods raise their event synchronously on the caller's thread and do
        /// nothing without subscribers.
        /// </summary>
        protected void NotifyTaskCompleted(BasicTaskEventArgs e) { if (TaskCompleted != null) { TaskCompleted(this, e); } }
        protected void NotifyTaskFailed(BasicTaskFailedEventArgs e) { if (TaskFailed != null) { TaskFailed(this, e); } }
        #endregion
    }
}
