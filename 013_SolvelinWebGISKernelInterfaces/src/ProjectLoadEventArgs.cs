/*
 * Event data shared by ProjectLoaded and ProjectLoadFailed; the empty constructor leaves every
 * property null until it is set.
 */
using System;

namespace Solvelin.WebGIS.Kernel.Interfaces
{
    public class ProjectLoadEventArgs : EventArgs
    {
        
        public string ProjectName { get; set; }
        public string ProjectLocation { get; set; }
        public string ErrMessage { get; set; }

        public ProjectLoadEventArgs() { }
    }
}
