/*
 * Two data types passed between the edit dialog, its templates and its callback: the arguments
 * CommitCallback receives after a commit, and the result a template returns from
 * RefreshCurrentResource.
 */
using System;
using Solvelin.WPFTools;
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor
{
    #region (?) MapResourceEditEventArgs
    public class MapResourceEditEventArgs : EventArgs
    {
        #region Properties
        public BasicMapResource MapResource { get; set; }

        public String OriginalName { get; set; }

        public Boolean RenameAllNames { get; set; }

        public Boolean RenameAllSubLayerNames { get; set; }

        public Boolean UpdateSharedSettings { get; set; }

        public Boolean UpdateSharedSettingsWithinGroups { get; set; }
        #endregion            


        #region Constructors
        public MapResourceEditEventArgs(BasicMapResource MapResource)
        {
            this.MapResource = MapResource;
        }
        #endregion
    }
    #endregion


    #region (?) MapResourceEditResult
    public class MapResourceEditResult
    {
        #region Properties
        public BasicMapResource MapResource { get; set; }

        public String ErrMessage { get; set; }

        public Boolean HasError
        {
            // Null, empty or whitespace-only text counts as no error; any other text makes Commit
            // stop and show it.
            get { return String.IsNullOrWhiteSpace(ErrMessage) ? false : true; }
        }

        #endregion
    }
    #endregion
}
