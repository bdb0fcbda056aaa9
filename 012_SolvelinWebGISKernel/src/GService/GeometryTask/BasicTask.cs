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
        protected readonly GeometryService GService = new GeometryService("http://203.0.113.10/ArcGIS/rest/services/Geometry/GeometryServer");
        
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
        protected void Service_Completed(object sender, TaskEventArgs e) { }
        protected void Service_Failed(object sender, TaskFailedEventArgs e) { NotifyTaskFailed(new BasicTaskFailedEventArgs(e)); }             
        protected void NotifyTaskCompleted(BasicTaskEventArgs e) { if (TaskCompleted != null) { TaskCompleted(this, e); } }
        protected void NotifyTaskFailed(BasicTaskFailedEventArgs e) { if (TaskFailed != null) { TaskFailed(this, e); } }
        #endregion
    }
}
