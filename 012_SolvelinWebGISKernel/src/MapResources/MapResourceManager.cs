/*
 * Holds an observable list of map resource groups and tracks which groups are selected, keeping
 * CurrentGroup set only while exactly one group is selected. UI actions reach Default as string
 * parameters and become group or resource operations. Opening an editor sets a visibility flag,
 * and the editor's callbacks clear it or apply the commit. Resource proxies get a use callback
 * when their group raises OnResourceAdded. Master resources share settings with matching resources
 * in all groups, and map refreshes and renames go out as events.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Solvelin.WPFTools.Commands;

using MapResource = Solvelin.WebGIS.Kernel.MapResources.MapResource;
using ResourceViewModel = Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;
using System.Collections.ObjectModel;


namespace Solvelin.WebGIS.Kernel.MapResources
{

	public class MapResourceManager : Solvelin.WPFTools.ViewModelBase
	{

		public event EventHandler<MapResourceManagerResourceEventArgs> OnResourceSelected;

		public event EventHandler<MapResourceManagerResourceRefreshEventArgs> OnResourceRefresh;

		public event EventHandler<MapResourceManagerResourceRefreshEventArgs> OnResourceNameChanged;

		/// <summary>
		/// The setter replaces this field without raising a property change. ResourceFilter keeps
		/// the collection it was built with in the constructor.
		/// </summary>
		ObservableCollection<MapResourceGroup> _MapResourceGroups = new ObservableCollection<MapResourceGroup>();
		public ObservableCollection<MapResourceGroup> MapResourceGroups
		{
			get { return _MapResourceGroups; }
			set { _MapResourceGroups = value; }
		}


		MapResourceGroup _CurrentGroup = null;
		public MapResourceGroup CurrentGroup
		{
			get { return _CurrentGroup; }
			set
			{
				_CurrentGroup = value;
				this.NotifyPropertyChanged("CurrentGroup");
			}
		}

		bool _ResourceEditorVisibility = false;
		public bool ResourceEditorVisibility
		{
			get { return _ResourceEditorVisibility; }
			set
			{
				_ResourceEditorVisibility = value;
				this.NotifyPropertyChanged("ResourceEditorVisibility");
			}
		}


		bool _ResourceGroupEditorVisibility = false;
		public bool ResourceGroupEditorVisibility
		{
			get { return _ResourceGroupEditorVisibility; }
			set
			{
                _ResourceGroupEditorVisibility = value;
                this.NotifyPropertyChanged("ResourceGroupEditorVisibility");
			}
		}

		/// <summary>
		/// Backing field for ResourceFilterVisibility.
		/// </summary>
		bool _ResourceFilterVisibility = false;
		public MapResourceEditM ResourceEditor
		{
			get;
			private set;
		}


		public MapResourceFilter ResourceFilter
		{
			get;
			set;
		}

		/// <summary>
		/// Turning the filter on calls RefreshOutput, so the filter's output is current each time
		/// it becomes visible. Turning it off only notifies.
		/// </summary>
		public bool ResourceFilterVisibility
		{
			get { return _ResourceFilterVisibility; }
			set
			{
				_ResourceFilterVisibility = value;
				this.NotifyPropertyChanged("ResourceFilterVisibility");
				if (value)
					this.ResourceFilter.RefreshOutput();
			}
		}


		public MapResourceGroupEditM ResourceGroupEditor
		{
			get;
			private set;
		}


		public System.Windows.Input.ICommand DefaultCommand
		{
			get;
			set;
		}


		/// <summary>
		/// Each editor gets its commit and stop callbacks here. Without them, committing or closing
		/// an editor would not add new groups, raise events or hide the editor.
		/// </summary>
		public MapResourceManager()
		{
			this.DefaultCommand = new GeneralCommand(Default, DefaultCanExecute);

			this.ResourceEditor = new MapResourceEditM(this);
			this.ResourceEditor.CommitCallback = this.ResourceEditorCommitCallback;
			this.ResourceEditor.StopEditingCallback = this.ResourceEditorStopEditingCallback;

			this.ResourceGroupEditor = new MapResourceGroupEditM();
			this.ResourceGroupEditor.CommitCallback = this.ResourceGroupEditorCommitCallback;
			this.ResourceGroupEditor.StopEditingCallback = this.ResourceGroupEditorStopEditingCallback;

			this.ResourceFilter = new MapResourceFilter(this.MapResourceGroups);
		}


		/// <summary>
		/// The command parameter is matched as a string: G-prefixed codes act on groups and
		/// S-prefixed codes act on the resources of CurrentGroup. Any unmatched value does nothing.
		/// A null parameter fails at ToString.
		/// </summary>
		private void Default(object Param)
		{
			switch (Param.ToString())
			{
				case "GN":
					this.CreateResourceGroup();
					break;
				case "GX":
					this.RemoveSelectedGroups();
					break;
				case "GEdit":
					this.EditResourceGroup();
					break;
				case "GSsw":
					this.SwitchGroupSelection();
					break;


				case "SN":
					this.CreateResource();
					break;
				case "SX":
					// Resource commands need a current group, which exists only while exactly one
					// group is selected.
					if (this.CurrentGroup != null)
						this.CurrentGroup.RemoveSelectedResources();
					break;
				case "SEdit":
					this.EditResource();
					break;
				case "SSsw":
					if (this.CurrentGroup != null)
						this.CurrentGroup.SwitchResourceSelection();
					break;


				case "MapLayerUpdateFull":
					this.UpdateMapLayers(true);
					break;
				case "MapLayerUpdate":
					this.UpdateMapLayers(false);
					break;


				case "MapResourceUpdate":
					this.UpdateResources();
					break;
			}
		}


		/// <summary>
		/// The command is always enabled, so each guard lives in the target method.
		/// </summary>
		private bool DefaultCanExecute(object Param)
		{
			return true;
		}


		internal void CreateResourceGroup()
		{
			this.ResourceGroupEditorVisibility = true;
			this.ResourceGroupEditor.CreateResourceGroup();
		}


		/// <summary>
		/// Editing needs exactly one selected group and a current group. With two groups selected,
		/// CurrentGroup is null and nothing opens.
		/// </summary>
		internal void EditResourceGroup()
		{
			MapResourceGroup[] tGroups = this.GetSelectedGroups();

			if ((this.CurrentGroup != null) && (tGroups.Length == 1))
			{
				this.ResourceGroupEditorVisibility = true;
				this.ResourceGroupEditor.EditResourceGroup(this.CurrentGroup);
			}
		}


		/// <summary>
		/// The group is subscribed after it is added. Only resources added later raise
		/// OnResourceAdded here and get UseResource as their callback.
		/// </summary>
		public void AddGroup(MapResourceGroup Group)
		{
			this.MapResourceGroups.Add(Group);
			Group.OnResourceAdded += new EventHandler<MapResourceManagerResourceProxyEventArgs>(MapResourceGroup_OnResourceAdded);
		}


		/// <summary>
		/// Looks the group up with FindGroup, which compares the argument with GroupName.
		/// </summary>
		public void RemoveGroup(string GroupID)
		{
			MapResourceGroup tGroup = this.FindGroup(GroupID);
			if (tGroup != null)
				this.RemoveGroup(tGroup);
		}


		public void RemoveGroup(MapResourceGroup Group)
		{
			if (Group != null)
				Group.OnResourceAdded -= new EventHandler<MapResourceManagerResourceProxyEventArgs>(MapResourceGroup_OnResourceAdded);

			if (this.CurrentGroup == Group)
				this.CurrentGroup = null;

			if (this.MapResourceGroups.Contains(Group))
				this.MapResourceGroups.Remove(Group);

			// Both editors get ResetGroup even when the group was not in the collection.
			this.ResourceEditor.ResetGroup(Group);
			this.ResourceGroupEditor.ResetGroup(Group);
		}


		public void RemoveSelectedGroups()
		{
			// GetSelectedGroups returns a snapshot array, so removing groups inside the loop does
			// not alter the sequence being enumerated.
			MapResourceGroup[] tGs = this.GetSelectedGroups();
			foreach (MapResourceGroup tG in tGs)
			{
				if (tG.IsSelected)
					this.RemoveGroup(tG);
			}
		}


		public void RemoveAllGroups()
		{
			// The list is copied first because RemoveGroup removes items from MapResourceGroups,
			// and enumerating an ObservableCollection while it changes throws
			// InvalidOperationException.
			MapResourceGroup[] VIsList = (from pG in this.MapResourceGroups select pG).ToArray();
			foreach (MapResourceGroup VItem in VIsList)
			{
				this.RemoveGroup(VItem);
			}
			this.ResourceEditor.StopEditing();
		}


		/// <summary>
		/// Deselects every other group and the old current group, then force-selects Group.
		/// CheckGroupSelection then finds exactly one selected group and sets it as current before
		/// the explicit assignment.
		/// </summary>
		public void SetCurrentGroup(MapResourceGroup Group)
		{
			if (this.CurrentGroup != Group)
			{
				this.ClearGroupSelection(Group);

				if (this.CurrentGroup != null)
					this.CurrentGroup.IsSelected = false;
				this.SelectGroup(Group, true);
				this.CurrentGroup = Group;
			}
		}


		/// <summary>
		/// Force sets the flag. Otherwise the flag is toggled, so calling twice with Force false
		/// restores the original state.
		/// </summary>
		public void SelectGroup(MapResourceGroup Group, bool Force)
		{
			if (Force)
				Group.IsSelected = true;
			else
				Group.IsSelected = Group.IsSelected ? false : true;

			this.CheckGroupSelection();
		}


		public void ClearGroupSelection(MapResourceGroup ExGroup)
		{
			foreach (MapResourceGroup VItem in this.MapResourceGroups)
			{
				if (VItem != ExGroup)
					VItem.IsSelected = false;
			}
		}


		/// <summary>
		/// Inverts every group. For example, three groups with one selected end with two selected,
		/// so CurrentGroup becomes null.
		/// </summary>
		public void SwitchGroupSelection()
		{
			foreach (MapResourceGroup VItem in this.MapResourceGroups)
			{
				VItem.IsSelected = VItem.IsSelected ? false : true;
			}
			this.CheckGroupSelection();
		}


		/// <summary>
		/// CurrentGroup follows the selection count: 0 gives null, 1 gives that group, and 2 or
		/// more give null.
		/// </summary>
		private void CheckGroupSelection()
		{
			MapResourceGroup[] VIsSelectedGroups = this.GetSelectedGroups();

			if (VIsSelectedGroups.Length > 1)
				this.CurrentGroup = null;
			else if (VIsSelectedGroups.Length == 0)
				this.CurrentGroup = null;
			else if (VIsSelectedGroups.Length == 1)
				this.CurrentGroup = VIsSelectedGroups[0];
		}


		private void ResourceGroupEditorStopEditingCallback()
		{
			this.ResourceGroupEditorVisibility = false;
		}


		/// <summary>
		/// Only a group not yet in the collection is added and made current. Committing an edit of
		/// an existing group changes nothing here.
		/// </summary>
		private void ResourceGroupEditorCommitCallback(MapResourceGroup cGroup)
		{
			if ((cGroup != null) && (!this.MapResourceGroups.Contains(cGroup)))
			{
				this.AddGroup(cGroup);
				this.SetCurrentGroup(cGroup);
			}
		}


		/// <summary>
		/// Each resource is wrapped in a new proxy. The proxy gets its use callback through the
		/// group's OnResourceAdded handler. With no current group the list is ignored.
		/// </summary>
		public void AddResources(List<ResourceViewModel.BasicMapResource> ResourceList)
		{
			if (this.CurrentGroup != null)
			{
				foreach (ResourceViewModel.BasicMapResource VItem in ResourceList)
				{
					this.CurrentGroup.AddResource(new MapResourceProxy(VItem));
				}
			}
		}


		internal void EditResource()
		{
			if ((this.CurrentGroup != null) && (this.CurrentGroup.GetSelectedResources().Length == 1))
			{
				this.ResourceEditorVisibility = true;
				this.ResourceEditor.EditResource(this.CurrentGroup);
			}
		}


		internal void CreateResource()
		{
			if (this.CurrentGroup != null)
			{
				this.ResourceEditorVisibility = true;
				this.ResourceEditor.CreateNewResource(this.CurrentGroup);
			}
		}


		/// <summary>
		/// The three flags are checked separately and in this order, so one commit can raise a
		/// rename event, raise a refresh event and push shared settings.
		/// </summary>
		private void ResourceEditorCommitCallback(MapResourceEditor.MapResourceEditEventArgs e)
		{
			if (e.RenameAllNames)
				this.UpdateMapLayerNames(e.MapResource, e.OriginalName);
			if (e.UpdateSharedSettings)
				this.UpdateMapLayers(e.MapResource, e.RenameAllSubLayerNames);
			if (e.UpdateSharedSettingsWithinGroups)
				this.UpdateResources(e.MapResource);
		}


		private void ResourceEditorStopEditingCallback()
		{
			this.ResourceEditorVisibility = false;
		}


		private void MapResourceGroup_OnResourceAdded(object sender, MapResourceManagerResourceProxyEventArgs e)
		{
			e.ResourceProxy.UseResourceCallback = this.UseResource;
		}


		/// <summary>
		/// CheckResourceStatus returns true, so every use of a proxy raises OnResourceSelected with
		/// the proxied resource.
		/// </summary>
		private void UseResource(MapResourceProxy cResourceProxy)
		{
			if (this.CheckResourceStatus(cResourceProxy.TargetObject))
				this.NotifyResourceSelected(cResourceProxy.TargetObject);
		}


		internal void NotifyResourceSelected(ResourceViewModel.BasicMapResource Resource)
		{
			if (this.OnResourceSelected != null)
			{
				MapResourceManagerResourceEventArgs VArgs = new MapResourceManagerResourceEventArgs()
				{
					MapResource = Resource
				};
				this.OnResourceSelected(this, VArgs);
			}
		}


		private bool CheckResourceStatus(ResourceViewModel.BasicMapResource Resource)
		{
			return true;
		}


		/// <summary>
		/// Searches groups in collection order and returns the first resource whose
		/// SourceIdentifier matches, ignoring case. An empty or null identifier returns null
		/// without searching.
		/// </summary>
		internal ResourceViewModel.BasicMapResource FindMasterResource(string cSourceIdentifier)
		{
			if (!string.IsNullOrEmpty(cSourceIdentifier))
			{
				foreach (MapResourceGroup pGroup in this.MapResourceGroups)
				{
					foreach (MapResourceProxy pProxyResource in pGroup.MapResources)
					{
						ResourceViewModel.BasicMapResource cMapResource = pProxyResource.TargetObject;
						if (cMapResource.SourceIdentifier.Equals(cSourceIdentifier, StringComparison.InvariantCultureIgnoreCase))
							return cMapResource;
					}
				}
			}
			return null;
		}


		private void UpdateResources()
		{
			if ((this.CurrentGroup != null) && (this.CurrentGroup.GetSelectedResources().Length > 0))
			{
				foreach (MapResourceProxy cProxyResource in this.CurrentGroup.GetSelectedResources())
				{
					this.UpdateResources(cProxyResource.TargetObject);
				}
			}
		}


		/// <summary>
		/// Only a master resource shares its settings. A target matches when its trimmed Url equals
		/// the source's trimmed Url exactly. If the target is an IMS service layer, its ServiceName
		/// must also match ignoring case. When the source is not an IMS layer, sService stays null
		/// and Equals(null) is false, so IMS targets never match it.
		/// </summary>
		private void UpdateResources(ResourceViewModel.BasicMapResource SourceResource)
		{
			if (SourceResource.IsMaster)
			{
				string sUrl = SourceResource.Url.Trim();
				string sService = null;

				if (SourceResource is ResourceViewModel.IMSMapServiceLayerResource)
					sService = ((ResourceViewModel.IMSMapServiceLayerResource)SourceResource).ServiceName.Trim();

				foreach (MapResourceGroup pGroup in this.MapResourceGroups)
				{
					foreach (MapResourceProxy pProxyResource in pGroup.MapResources)
					{
						ResourceViewModel.BasicMapResource cTargetResource = pProxyResource.TargetObject;
						// Skips the source itself, since it also appears in its own group.
						if (cTargetResource != SourceResource)
						{
							bool chkUsable = false;
							if (cTargetResource.Url.Trim() == sUrl)
							{
								if (cTargetResource is ResourceViewModel.IMSMapServiceLayerResource)
									chkUsable = ((ResourceViewModel.IMSMapServiceLayerResource)cTargetResource).ServiceName.Trim().Equals(sService, StringComparison.InvariantCultureIgnoreCase);
								else
									chkUsable = true;
							}

							if (chkUsable)
								this.UpdateSharedSettings(SourceResource, cTargetResource);

						}
					}
				}
			}
		}


		private void UpdateSharedSettings(ResourceViewModel.BasicMapResource SourceResource, ResourceViewModel.BasicMapResource TargetResource)
		{
			TargetResource.UseProxyUrl = SourceResource.UseProxyUrl;
			if (SourceResource.Copyright != null)
			{
				if (TargetResource.Copyright == null)
					TargetResource.Copyright = SourceResource.Copyright.Clone();
				else
					TargetResource.Copyright.Update(SourceResource.Copyright.Values);
			}
			else
				TargetResource.Copyright = null;

			if (SourceResource.Metadata != null)
			{
				if (TargetResource.Metadata == null)
					TargetResource.Metadata = SourceResource.Metadata.Clone();
				else
					TargetResource.Metadata.Uri = SourceResource.Metadata.Uri;
			}
			else
				TargetResource.Metadata = null;

			if (SourceResource is IStructuredMapResource)
			{
				IStructuredMapResource cSourceResource = (IStructuredMapResource)SourceResource;
				if (TargetResource is IStructuredMapResource)
				{
					IStructuredMapResource cTargetResource = (IStructuredMapResource)TargetResource;

					// ToDictionary builds a new dictionary, so later key changes on one resource
					// do not affect the other. Values are still shared by reference.
					if (cSourceResource.SubLayerNamesMapping != null)
						cTargetResource.SubLayerNamesMapping = cSourceResource.SubLayerNamesMapping.ToDictionary(v => v.Key, v => v.Value);
					else
						cTargetResource.SubLayerNamesMapping = null;

					if (cSourceResource.CopyrightMapping != null)
						cTargetResource.CopyrightMapping = cSourceResource.CopyrightMapping.ToDictionary(v => v.Key, v => v.Value);
					else
						cTargetResource.CopyrightMapping = null;

					if (cSourceResource.MetadataMapping != null)
						cTargetResource.MetadataMapping = cSourceResource.MetadataMapping.ToDictionary(v => v.Key, v => v.Value);
					else
						cTargetResource.MetadataMapping = null;

				}
			}
		}


		/// <summary>
		/// Runs per selected resource of the current group. Non-master resources are dropped in the
		/// overload below.
		/// </summary>
		private void UpdateMapLayers(bool UpdateNames)
		{
			if (this.CurrentGroup != null)
			{
				foreach (MapResourceProxy cProxyResource in this.CurrentGroup.GetSelectedResources())
				{
					this.UpdateMapLayers(cProxyResource.TargetObject, UpdateNames);
				}
			}
		}


		/// <summary>
		/// The refresh event is raised only for master resources and only when a handler is
		/// attached.
		/// </summary>
		private void UpdateMapLayers(ResourceViewModel.BasicMapResource MapResource, bool UpdateSubLayerNames)
		{
			if (MapResource.IsMaster)
			{
				if (this.OnResourceRefresh != null)
				{
					MapResourceManagerResourceRefreshEventArgs VArgs = new MapResourceManagerResourceRefreshEventArgs()
					{
						MapResource = MapResource,
						UpdateSubLayerNames = UpdateSubLayerNames
					};
					this.OnResourceRefresh(this, VArgs);
				}
			}
		}


		/// <summary>
		/// Reuses the refresh event args with OldLayerName set. UpdateSubLayerNames keeps its
		/// default of false.
		/// </summary>
		private void UpdateMapLayerNames(ResourceViewModel.BasicMapResource MapResource, string OldLayerName)
		{
			if (this.OnResourceNameChanged != null)
			{
				MapResourceManagerResourceRefreshEventArgs VArgs = new MapResourceManagerResourceRefreshEventArgs()
				{
					MapResource = MapResource,
					OldLayerName = OldLayerName
				};
				this.OnResourceNameChanged(this, VArgs);
			}
		}


		/// <summary>
		/// Groups are returned in collection order.
		/// </summary>
		public MapResourceGroup[] GetSelectedGroups()
		{
			return (from pG in this.MapResourceGroups where pG.IsSelected == true select pG).ToArray();
		}


		/// <summary>
		/// The loop does not stop at a match, so with duplicate names the last matching group is
		/// returned. Comparison is ordinal and case-sensitive.
		/// </summary>
		public MapResourceGroup FindGroup(string GroupName)
		{
			MapResourceGroup tGroup = null;
			foreach (MapResourceGroup VG in this.MapResourceGroups)
			{
				if (VG.GroupName.Equals(GroupName))
					tGroup = VG;
			}
			return tGroup;
		}


		/// <summary>
		/// The target index counts positions after removal. For example, [A,B,C] with index 0 and
		/// delta 1 becomes [B,C] and then [B,A,C]. GroupIndex+Delta must fall within 0 to Count-1,
		/// or Insert throws ArgumentOutOfRangeException after the group has already been removed.
		/// </summary>
		internal void ChangeResourceGroupOffset(int GroupIndex, int Delta)
		{
			MapResourceGroup wGroup = this.MapResourceGroups[GroupIndex];
			this.MapResourceGroups.Remove(wGroup);
			this.MapResourceGroups.Insert(GroupIndex + Delta, wGroup);
		}
	}


	public class MapResourceManagerResourceEventArgs : EventArgs
	{
		public ResourceViewModel.BasicMapResource MapResource { get; set; }
	}


	/// <summary>
	/// Used for both OnResourceRefresh, which sets UpdateSubLayerNames, and OnResourceNameChanged,
	/// which sets OldLayerName.
	/// </summary>
	public class MapResourceManagerResourceRefreshEventArgs : MapResourceManagerResourceEventArgs
	{
		public bool UpdateSubLayerNames { get; set; }
		public string OldLayerName { get; set; }
	}

	public class MapResourceManagerResourceProxyEventArgs : EventArgs
	{
		/// <summary>
		/// Set only through the constructor, so handlers receive the proxy but cannot replace it.
		/// </summary>
		public MapResourceProxy ResourceProxy { get; private set; }

		public MapResourceManagerResourceProxyEventArgs(MapResourceProxy cResourceProxy)
		{
			this.ResourceProxy = cResourceProxy;
		}
	}
}
