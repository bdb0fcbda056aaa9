/*
 * Drives the map resource edit dialog. It wraps a MapResourceEditorM, which holds the
 * type-specific edit template and the basic settings, and turns user commands into create, edit,
 * commit and close actions on a MapResourceManager and its groups. CreateNewResource or
 * EditResource runs first; each resets state, fills the editor and records the target group.
 * DefaultCommand then routes a string parameter to Commit, StopEditing, LoadMasterSettings or
 * clearing Message. A commit validates the template, allows one master per source identifier,
 * places the resulting proxy in the destination group, reports sharing options through
 * CommitCallback and, unless SuppressClosing is set, ends editing.
 */
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;
using Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor;
using Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor.ResourceEditorViewModel;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;
using Solvelin.WPFTools.Enums;
using System;
using System.Windows.Input;

namespace Solvelin.WebGIS.Kernel.MapResources
{
    public class MapResourceEditM : ViewModelBase
    {
        #region Properties

        #region (+) Internal
        /// <summary>
        /// Invoked near the end of a commit with the committed resource and the sharing options;
        /// while it is null the commit sends no notification.
        /// </summary>
        internal Action<MapResourceEditEventArgs> CommitCallback { get; set; }

        /// <summary>
        /// Invoked by StopEditing after Reset, which a successful commit also reaches unless
        /// SuppressClosing is set.
        /// </summary>
        internal Action StopEditingCallback { get; set; }
        #endregion


        #region (*) MapResourceManager

        private MapResourceManager _MapResourceManager;
        public MapResourceManager MapResourceManager
        {
            get { return _MapResourceManager; }
            set
            {
                _MapResourceManager = value;
                NotifyPropertyChanged("MapResourceManager");
            }
        }
        #endregion


        #region (*) ResourceEditor

        private MapResourceEditorM _ResourceEditor;
        public MapResourceEditorM ResourceEditor
        {
            get { return _ResourceEditor; }
            set
            {
                _ResourceEditor = value;
                NotifyPropertyChanged("ResourceEditor");
            }
        }
        #endregion


        #region (*) SelectedGroup

        /// <summary>
        /// Destination group chosen in the dialog; when it differs from CurrentGroup, or on a copy,
        /// Commit adds the resource to it as a new proxy instead of updating it where it is.
        /// </summary>
        private MapResourceGroup _SelectedGroup;
        public MapResourceGroup SelectedGroup
        {
            get { return _SelectedGroup; }
            set
            {
                _SelectedGroup = value;
                NotifyPropertyChanged("SelectedGroup");
            }
        }
        #endregion


        #region (*) CurrentGroup

        /// <summary>
        /// Group the resource was opened from; Commit compares it with SelectedGroup to choose a
        /// path and then writes into it. If it is still null after that choice, Commit ends without
        /// touching a group, calling CommitCallback or closing.
        /// </summary>
        private MapResourceGroup CurrentGroup { get; set; }
        #endregion


        #region (*) RenameAllNames

        /// <summary>
        /// Passed to CommitCallback unchanged, unlike the other sharing flags, which are sent as
        /// false for a resource that is not master.
        /// </summary>
        private bool _RenameAllNames;
        public bool RenameAllNames
        {
            get { return _RenameAllNames; }
            set
            {
                _RenameAllNames = value;
                NotifyPropertyChanged("RenameAllNames");
            }
        }
        #endregion


        #region (*) RenameAllSubLayerNames

        private bool _RenameAllSubLayerNames;
        public bool RenameAllSubLayerNames
        {
            get { return _RenameAllSubLayerNames; }
            set
            {
                // Turning this on also turns UpdateSharedSettings on, so it is never true while
                // UpdateSharedSettings is false; that setter does nothing back here for a true
                // value, so there is no loop.
                if (value)
                {
                    UpdateSharedSettings = true;                    
                }
                _RenameAllSubLayerNames = value;
                NotifyPropertyChanged("RenameAllSubLayerNames");
            }
        }
        #endregion


        #region (*) UpdateSharedSettings

        private bool _UpdateSharedSettings;
        public bool UpdateSharedSettings
        {
            get { return _UpdateSharedSettings; }
            set
            {
                // Turning this off also clears RenameAllSubLayerNames; a false value there does
                // not call back here, so the pair cannot recurse.
                if (!value)
                {
                    RenameAllSubLayerNames = false;                    
                }
                _UpdateSharedSettings = value;
                NotifyPropertyChanged("UpdateSharedSettings");
            }
        }
        #endregion


        #region (*) UpdateSharedSettingsWithinGroups

        private bool _UpdateSharedSettingsWithinGroups;
        public bool UpdateSharedSettingsWithinGroups
        {
            get { return _UpdateSharedSettingsWithinGroups; }
            set
            {
                _UpdateSharedSettingsWithinGroups = value;
                NotifyPropertyChanged("UpdateSharedSettingsWithinGroups");
            }
        }
        #endregion


        #region (*) SuppressClosing

        /// <summary>
        /// When true, a successful commit leaves the editor open instead of calling StopEditing.
        /// </summary>
        private bool _SuppressClosing;
        public bool SuppressClosing
        {
            get { return _SuppressClosing; }
            set
            {
                _SuppressClosing = value;
                NotifyPropertyChanged("SuppressClosing");
            }
        }
        #endregion



        #region (*) IsBusy

        /// <summary>
        /// Mirrors ResourceEditor.IsBusy through ResourceEditor_IsBusyChanged.
        /// </summary>
        private bool _IsBusy;
        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;
                NotifyPropertyChanged("IsBusy");
            }
        }
        #endregion


        #region (*) Message

        /// <summary>
        /// Set when a commit fails template validation or the master check; the "ResetMessage"
        /// command sets it back to null.
        /// </summary>
        private string _Message;
        public string Message
        {
            get { return _Message; }
            set
            {
                _Message = value;
                NotifyPropertyChanged("Message");
            }
        }
        #endregion


        #region (*) MasterResource

        /// <summary>
        /// Master found by the last LoadMasterSettings, null when none matched.
        /// </summary>
        private BasicMapResource _MasterResource;
        #endregion


        #endregion


        #region Commands

        #region (*) DefaultCommand

        public ICommand DefaultCommand { get; set; }

        /// <summary>
        /// Routes the parameter by its string form: "S" commits in place, "Sc" commits as a copy,
        /// "X" abandons the edit, "MasterLoad" pulls settings from the master resource and
        /// "ResetMessage" clears Message; any other value does nothing.
        /// </summary>
        private void Default(Object Param)
        {
            switch (Param.ToString())
            {
                case "S":
                    Commit(false);
                    break;

                case "Sc":
                    Commit(true);
                    break;

                case "X":
                    StopEditing();
                    break;

                case "MasterLoad":
                    LoadMasterSettings();
                    break;

                case "ResetMessage":
                    Message = null;
                    break;
            }
        }

        /// <summary>
        /// The command is always enabled; guards such as a missing template sit inside the actions.
        /// </summary>
        private bool DefaultCanExecute(Object Param)
        {
            return true;
        }
        #endregion

        #endregion


        #region Constructors

        /// <summary>
        /// The editor is created once per instance and its busy state is forwarded; later edits
        /// reuse it, since Reset clears it rather than replacing it.
        /// </summary>
        public MapResourceEditM(MapResourceManager cManager)
        {
            DefaultCommand = new GeneralCommand(Default, DefaultCanExecute);

            MapResourceManager = cManager;

            ResourceEditor = new MapResourceEditorM();
            ResourceEditor.IsBusyChanged += ResourceEditor_IsBusyChanged;
        }
        #endregion


        #region Methods

        #region (-) LoadMasterSettings()
        private void LoadMasterSettings()
        {
            if (ResourceEditor.CurrentTemplate != null)
            {
                BasicMapResource tResource = _MapResourceManager.FindMasterResource(ResourceEditor.CurrentTemplate.CurrentResource.SourceIdentifier);

                _MasterResource = tResource;


                if ((tResource != null) && (tResource != ResourceEditor.CurrentResource))
                {
                    if (tResource.Copyright != null)
                    {
                        ResourceEditor.BasicSettings.Copyright = tResource.Copyright.ValuesAsString;
                    }


                    if (tResource.Metadata != null)
                    {
                        ResourceEditor.BasicSettings.Metadata = tResource.Metadata.Uri;
                    }


                    if (tResource is IStructuredMapResource)
                    {
                        IStructuredMapResource tStructuredMapResource = (IStructuredMapResource)tResource;


                        // For a new resource there is no CurrentResource yet, so only the basic
                        // settings receive the master's values.
                        if (ResourceEditor.CurrentResource != null)
                        {
                            IStructuredMapResource tStructResource = (IStructuredMapResource)ResourceEditor.CurrentResource;

                            tStructResource.SubLayerNamesMapping = tStructuredMapResource.SubLayerNamesMapping;
                            tStructResource.CopyrightMapping = tStructuredMapResource.CopyrightMapping;
                            tStructResource.MetadataMapping = tStructuredMapResource.MetadataMapping;
                        }
                    }
                }
            }
        }
        #endregion


        #region - CreateNewResource(MapResourceGroup cCurrentGroup)
        /// <summary>
        /// Prepares a blank edit: Reset leaves a freshly built AGSDynamic template selected, new
        /// basic settings are attached to the editor and that template, and the group is recorded
        /// as both selected and current.
        /// </summary>
        internal void CreateNewResource(MapResourceGroup cCurrentGroup)
        {
            //NEW
            Reset();

            ResourceEditor.BasicSettings = new MapResourceEditBasicSettings();
            ResourceEditor.CurrentTemplate.BasicSettings = ResourceEditor.BasicSettings;

            SetCurrentGroup(cCurrentGroup);
        }
        #endregion


        #region - EditResource(MapResourceGroup cCurrentGroup)
        /// <summary>
        /// Loads the first selected resource of the group into the editor, so the group must have
        /// at least one selected resource. Basic values go into a new settings object, and
        /// OriginalName keeps the current name so a later commit can report what the resource was
        /// called before a rename.
        /// </summary>
        internal void EditResource(MapResourceGroup cCurrentGroup)
        {
            //NEW
            Reset();



            //EDIT           
            MapResourceProxy tResourceProxy = cCurrentGroup.GetSelectedResources()[0];
            BasicMapResource tMapResource = tResourceProxy.TargetObject;

            MapResourceEditBasicSettings tBasicSettings = new MapResourceEditBasicSettings();
            tBasicSettings.Name = tMapResource.Name;
            tBasicSettings.OriginalName = tMapResource.Name;
            tBasicSettings.Opacity = tMapResource.Opacity;
            tBasicSettings.Visibility = tMapResource.Visibility;
            tBasicSettings.Url = tMapResource.Url;
            tBasicSettings.IsMaster = tMapResource.IsMaster;


            if (tMapResource.Copyright != null)
            {
                tBasicSettings.Copyright = tMapResource.Copyright.ValuesAsString;
            }

            if (tMapResource.Metadata != null)
            {
                tBasicSettings.Metadata = tMapResource.Metadata.Uri;
            }


            // SetCurrentResource switches the template to the resource's type; the settings are
            // then attached and that template is initialised from the resource.
            ResourceEditor.SetCurrentResource(tResourceProxy);
            ResourceEditor.BasicSettings = tBasicSettings;
            ResourceEditor.CurrentTemplate.Initialize(tMapResource);


            SetCurrentGroup(cCurrentGroup);
        }
        #endregion


        #region - SetCurrentGroup(MapResourceGroup cCurrentGroup)
        /// <summary>
        /// Both start equal, so a commit without a group change or copy stays in this group.
        /// </summary>
        private void SetCurrentGroup(MapResourceGroup cCurrentGroup)
        {
            SelectedGroup = cCurrentGroup;
            CurrentGroup = cCurrentGroup;
        }
        #endregion


        #region - Commit()
        /// <summary>
        /// Commits in place; entry point for callers outside the command.
        /// </summary>
        internal void Commit()
        {
            Commit(false);
        }
        #endregion


        #region - Commit(Boolean Copy)
        /// <summary>
        /// Validates and applies the edit. The template rebuilds its resource first. Then exactly
        /// one path picks the replacement proxy: a group change or copy adds a new proxy to
        /// SelectedGroup, an edit that keeps the resource type keeps the existing proxy, and
        /// otherwise a new proxy replaces the old one in the group; that last path also covers a
        /// new resource, whose old proxy is null.
        /// </summary>
        private void Commit(Boolean Copy)
        {
            if (ResourceEditor.CurrentTemplate != null)
            {
                MapResourceEditBasicSettings tBasicSettings = ResourceEditor.BasicSettings;
                MapResourceProxy tCurResourceProxy = ResourceEditor.CurrentResourceProxy;
                BasicMapResourceEdit tEditTemplate = ResourceEditor.CurrentTemplate;


                //Prepare new MapResource and MapResourceProxy
                MapResourceEditResult tMapResourceEditResult = tEditTemplate.RefreshCurrentResource();

                // Stops with the template's message and changes nothing else.
                if (tMapResourceEditResult.HasError)
                {
                    Message = tMapResourceEditResult.ErrMessage;
                    return;
                }


                //Master Check
                BasicMapResource tFoundMaster = _MapResourceManager.FindMasterResource(tEditTemplate.CurrentResource.SourceIdentifier);


                // One master per source identifier: marking this resource as master fails when
                // another resource already holds that role.
                if (tBasicSettings.IsMaster && (tFoundMaster != null) && (ResourceEditor.CurrentResource != tFoundMaster))
                {
                    Message = String.Format("Služba se stejnou URL adresou je již jako šablona použita: {0}.", tFoundMaster.Name);
                    return;
                }


                // A copy of the current master must not become a second master, so its flag is
                // dropped. Both references being null, as with a new resource that has no master,
                // also counts as a match here.
                if (tBasicSettings.IsMaster && (ResourceEditor.CurrentResource == tFoundMaster))
                {
                    if (Copy)
                    {
                        tBasicSettings.IsMaster = false;
                    }
                }


                // Built on every commit but used only by the copy or group-change path and the
                // type-change path.
                MapResourceProxy tNewResourceProxy = new MapResourceProxy(tEditTemplate.CurrentResource);
                MapResourceProxy tReplacement = null;


                Boolean tDoReplaceEditedResource = false;
                Boolean tDoAddNewResource = false;


                // Example: a resource opened from group A with SelectedGroup switched to B takes
                // this path. The new proxy is added to B and B becomes the manager's current
                // group; nothing in this method removes the original from A.
                if ((SelectedGroup != null) && ((CurrentGroup != SelectedGroup) || Copy))
                    //Group selection mode (+1/2)
                    //Group selection - on MapResource copy
                {
                    _MapResourceManager.SetCurrentGroup(SelectedGroup);
                    SelectedGroup.ClearResourceSelection(null);


                    tReplacement = tNewResourceProxy;


                    //Group replacement
                    CurrentGroup = _SelectedGroup;
                    tDoAddNewResource = true;
                }
                else if ((ResourceEditor.CurrentResource != null) && (tEditTemplate.CurrentResource.GetType().Equals(ResourceEditor.CurrentResource.GetType())))
                    //New MapResource and old MapResource are the same type
                {
                    tReplacement = tCurResourceProxy;
                }
                else
                {
                    tReplacement = tNewResourceProxy;
                    tDoReplaceEditedResource = true;
                }				


                //Destination group
                if (CurrentGroup != null)
                {
                    // Called on every path before adding or replacing, with the replacement proxy
                    // as argument.
                    CurrentGroup.ClearResourceSelection(tReplacement);

                    if (tDoReplaceEditedResource)
                    {
                        CurrentGroup.ReplaceResource(tCurResourceProxy, tReplacement);
                    }
                    else if (tDoAddNewResource)
                    {
                        CurrentGroup.AddResource(tReplacement);
                    }


                    // When the proxy changed, selection moves to the replacement and the editor is
                    // pointed at it, so CommitCallback receives the committed resource and not the
                    // old one.
                    if (tCurResourceProxy != tReplacement)
                    {
                        if (tCurResourceProxy != null)
                        {
                            tCurResourceProxy.IsSelected = false;
                        }
                        tReplacement.IsSelected = true;
                        ResourceEditor.SetCurrentResource(tReplacement);
                    }


                    //Sharing Settings
                    if (CommitCallback != null)
                    {
                        MapResourceEditEventArgs tEventArgs = new MapResourceEditEventArgs(ResourceEditor.CurrentResource);
                        tEventArgs.OriginalName = tBasicSettings.OriginalName;
                        tEventArgs.RenameAllNames = RenameAllNames;
                        // These three flags apply only to a master; for other resources they are
                        // sent as false whatever the check boxes say.
                        tEventArgs.RenameAllSubLayerNames = tBasicSettings.IsMaster ? RenameAllSubLayerNames : false;
                        tEventArgs.UpdateSharedSettings = tBasicSettings.IsMaster ? UpdateSharedSettings : false;
                        tEventArgs.UpdateSharedSettingsWithinGroups = tBasicSettings.IsMaster ? UpdateSharedSettingsWithinGroups : false;


                        CommitCallback(tEventArgs);
                    }


                    //Editor suppress closing (in LayerContainerEditor)
                    if (!SuppressClosing)
                    {
                        StopEditing();
                    }
                }
            }
        }
        #endregion


        #region - StopEditing()
        /// <summary>
        /// Edit state is cleared before the callback runs, so the callback sees a reset editor.
        /// </summary>
        internal void StopEditing()
        {
            Reset();


            if (StopEditingCallback != null)
            {
                StopEditingCallback();
            }
        }
        #endregion


        #region - Reset()
        /// <summary>
        /// Clears the current group and the four sharing flags and resets the editor; SelectedGroup
        /// and Message are kept.
        /// </summary>
        private void Reset()
        {
            CurrentGroup = null;

            RenameAllNames = false;
            RenameAllSubLayerNames = false;
            UpdateSharedSettings = false;
            UpdateSharedSettingsWithinGroups = false;

            ResourceEditor.Reset();
        }
        #endregion


        #region - ResetGroup(MapResourceGroup Group)
        /// <summary>
        /// Drops this group wherever it is held as current or selected, so a later commit cannot
        /// target it; references to other groups are left alone.
        /// </summary>
        internal void ResetGroup(MapResourceGroup Group)
        {
            if (CurrentGroup == Group)
            {
                CurrentGroup = null;
            }

            if (SelectedGroup == Group)
            {
                SelectedGroup = null;
            }
        }
        #endregion

        #endregion


        #region Event methods

        #region - ResourceEditor_IsBusyChanged(object sender, EventArgs e)
        /// <summary>
        /// The editor raises IsBusyChanged with itself as sender, so the cast reads its state
        /// directly.
        /// </summary>
        private void ResourceEditor_IsBusyChanged(object sender, EventArgs e)
        {
            IsBusy = ((MapResourceEditorM)sender).IsBusy;
        }
        #endregion

        #endregion

    }
}
