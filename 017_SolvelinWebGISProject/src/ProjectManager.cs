/*
 * Keeps the recent-project list and the default-project list, and drives loading and saving
 * through the kernel's IProjectManager. The constructor reads Projects.cfg and DefaultProjects.cfg
 * from a folder under the user's Personal folder, plus the "sp" and "dp" application resources.
 * SetGISKernel must run before LoadProject, SetAppName or any save or open, because ProjManager is
 * null until then. When the kernel reports a loaded project, the handler moves it to the top of
 * the list, rewrites Projects.cfg and raises ProjectLoaded. Menu actions arrive as strings through
 * ProjectManagerDefaultCommand.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using Solvelin.WebGIS.Kernel.Interfaces;
using Solvelin.WebGIS.Project.UC;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;
using Solvelin.FloatPanel;
using Solvelin.AppModules.Interfaces;
using Solvelin.WPFTools.Collections;

namespace Solvelin.WebGIS.Project
{
  public class ProjectManager : ViewModelBase
  {
    private IAppFloatingPanelManager _PanelManager;
    private ProjectSettingsUC _SettingsUC;
    /// <summary>
    /// Filled from DefaultProjects.cfg and AddDefaultProject. It is never written back to disk, and
    /// lookups search it only after Projects.
    /// </summary>
    ObservableCollection<ProjectDef> _DefaultProjects = new ObservableCollection<ProjectDef>();

    public event EventHandler ProjectLoaded;

    /// <summary>
    /// Location of the project that LoadProject opens. It comes from the "sp" resource, or
    /// LoadProject fills it in from the first known project.
    /// </summary>
    private string _StartProject;
    private string _CustomProjectUrl;
    private bool _ProjectsPanelVisible;
    private bool _ProjectUrlPickerPanelVisible;
    private IProjectManager _ProjManager;
    private string _Message;
    private ObservableValuesContainer<ProjectDef> _Projects;
    private ProjectFilter _ProjectFilter;

    public string CustomProjectUrl
    {
      get
      {
        return this._CustomProjectUrl;
      }
      set
      {
        if (!object.Equals((object) value, (object) this._CustomProjectUrl))
        {
          this._CustomProjectUrl = value;
          this.NotifyPropertyChanged<string>((System.Linq.Expressions.Expression<System.Func<string>>) (() => this.CustomProjectUrl));
        }
      }
    }

    public bool ProjectsPanelVisible
    {
      get
      {
        return this._ProjectsPanelVisible;
      }
      set
      {
        if (!object.Equals((object) value, (object) this._ProjectsPanelVisible))
        {
          this._ProjectsPanelVisible = value;
          this.NotifyPropertyChanged<bool>((System.Linq.Expressions.Expression<System.Func<bool>>) (() => this.ProjectsPanelVisible));
        }
      }
    }

    public bool ProjectUrlPickerPanelVisible
    {
      get
      {
        return this._ProjectUrlPickerPanelVisible;
      }
      set
      {
        if (!object.Equals((object) value, (object) this._ProjectUrlPickerPanelVisible))
        {
          this._ProjectUrlPickerPanelVisible = value;
          this.NotifyPropertyChanged<bool>((System.Linq.Expressions.Expression<System.Func<bool>>) (() => this.ProjectUrlPickerPanelVisible));
        }
      }
    }

    public IProjectManager ProjManager
    {
      get
      {
        return this._ProjManager;
      }
      private set
      {
        if (!object.Equals((object) value, (object) this._ProjManager))
        {
          this._ProjManager = value;
          this.NotifyPropertyChanged<IProjectManager>((System.Linq.Expressions.Expression<System.Func<IProjectManager>>) (() => this.ProjManager));
        }
      }
    }

    public string Message
    {
      get
      {
        return this._Message;
      }
      set
      {
        if (!object.Equals((object) value, (object) this._Message))
        {
          this._Message = value;
          this.NotifyPropertyChanged<string>((System.Linq.Expressions.Expression<System.Func<string>>) (() => this.Message));
        }
      }
    }

    public ObservableCollection<ProjectDef> DefaultProjects
    {
      get
      {
        return this._DefaultProjects;
      }
      set
      {
        if (!object.Equals((object) value, (object) this._DefaultProjects))
        {
          this._DefaultProjects = value;
          this.NotifyPropertyChanged<ObservableCollection<ProjectDef>>((System.Linq.Expressions.Expression<System.Func<ObservableCollection<ProjectDef>>>) (() => this.DefaultProjects));
        }
      }
    }

    public ObservableValuesContainer<ProjectDef> Projects
    {
      get
      {
        return this._Projects;
      }
      set
      {
        if (!object.Equals((object) value, (object) this._Projects))
        {
          this._Projects = value;
          this.NotifyPropertyChanged<ObservableValuesContainer<ProjectDef>>((System.Linq.Expressions.Expression<System.Func<ObservableValuesContainer<ProjectDef>>>) (() => this.Projects));
        }
      }
    }

    public ProjectFilter ProjectFilter
    {
      get
      {
        return this._ProjectFilter;
      }
      set
      {
        if (!object.Equals((object) value, (object) this._ProjectFilter))
        {
          this._ProjectFilter = value;
          this.NotifyPropertyChanged<ProjectFilter>((System.Linq.Expressions.Expression<System.Func<ProjectFilter>>) (() => this.ProjectFilter));
        }
      }
    }

    public RelayCommand<ProjectDef> ProjectManagerOpenProjectCommand { get; set; }
    /// <summary>
    /// Used by the command and by the control's double-click handler. The panel is hidden right
    /// after the read is requested; the project list changes only when the kernel raises
    /// ProjectLoaded.
    /// </summary>
    internal void ProjectManagerOpenProject(ProjectDef cParam)
    {
      this.ProjManager.ReadProject(cParam.Name, cParam.Location);
      this.ProjectsPanelVisible = false;
    }
    private bool ProjectManagerOpenProjectCanExecute(object cParam)
    {
      return true;
    }

    public RelayCommand<KeyEventArgs> ProjectManagerUrlKeyEnterCommand { get; set; }
    /// <summary>
    /// Only the Return key loads the typed address; every other key is ignored here.
    /// </summary>
    private void ProjectManagerUrlKeyEnter(KeyEventArgs cParam)
    {
      if (cParam.Key == Key.Return)
      {
        this.LoadCustomProjectFromUrl();
      }
    }
    private bool ProjectManagerUrlKeyEnterCanExecute(object cParam)
    {
      return true;
    }

    public RelayCommand<ProjectDef> ProjectManagerRemoveProjectCommand { get; set; }
    /// <summary>
    /// Removing a single entry always asks for confirmation first.
    /// </summary>
    internal void ProjectManagerRemoveProject(ProjectDef cParam)
    {
      this.RemoveSelectedProject(cParam, true);
    }
    private bool ProjectManagerRemoveProjectCanExecute(object cParam)
    {
      return true;
    }
    
    public System.Windows.Input.ICommand ProjectManagerDefaultCommand { get; set; }
    /// <summary>
    /// The text of the command parameter picks the action; a string matching no case does nothing.
    /// </summary>
    private void ProjectManagerDefault(object cParam)
    {
      switch (cParam.ToString())
      {
        case "Save":
          this.SaveProject();
          break;
        case "SaveAs":
          this.SaveProjectAs();
          break;
        case "OpenFile":
          this.LoadCustomProject();
          break;
        case "OpenUrlPickerPanel":
          this.ProjectUrlPickerPanelVisible = true;
          break;
        case "LoadFromUrl":
          this.LoadCustomProjectFromUrl();
          break;
        case "OpenPanel":
          this.ProjectsPanelVisible = true;
          break;
        case "ClosePanel":
          this.ProjectsPanelVisible = false;
          break;
        case "CloseUrlPickerPanel":
          this.ProjectUrlPickerPanelVisible = false;
          break;
        case "RemoveSelectedProjects":
          this.RemoveSelectedProjects();
          break;
        case "Settings":
          this.TryOpenSettings();
          break;

      }
    }
    private bool ProjectManagerDefaultCanExecute(object cParam)
    {
      return true;
    }

    /// <summary>
    /// The commands are created before anything else. The filter is attached to Projects before
    /// ResolveProjects fills it, and ProjManager stays null until SetGISKernel.
    /// </summary>
    public ProjectManager(IAppFloatingPanelManager cPanelManager)
    {
      ProjectManagerOpenProjectCommand = new RelayCommand<ProjectDef>(ProjectManagerOpenProject, ProjectManagerOpenProjectCanExecute);
      ProjectManagerRemoveProjectCommand = new RelayCommand<ProjectDef>(ProjectManagerRemoveProject, ProjectManagerRemoveProjectCanExecute);
      ProjectManagerDefaultCommand = new GeneralCommand(ProjectManagerDefault, ProjectManagerDefaultCanExecute);
      ProjectManagerUrlKeyEnterCommand = new RelayCommand<KeyEventArgs>(ProjectManagerUrlKeyEnter, ProjectManagerUrlKeyEnterCanExecute);
      _PanelManager = cPanelManager;
      
      this.Projects = new ObservableValuesContainer<ProjectDef>((ObservableCollection<ProjectDef>)null);
      this.ProjectFilter = new ProjectFilter(Projects);

      ResolveProjects();
    }

    /// <summary>
    /// Subscribes to the kernel's load events; each call adds another pair of handlers.
    /// </summary>
    public void SetGISKernel(IGISKernel cGISKernel)
    {
      this.ProjManager = cGISKernel.ProjectManager;
      this.ProjManager.ProjectLoaded += new EventHandler<ProjectLoadEventArgs>(ProjectManager_ProjectLoaded);
      this.ProjManager.ProjectLoadFailed += new EventHandler<ProjectLoadEventArgs>(ProjectManager_ProjectLoadFailed);
    }

    public void SetAppName(string cAppName)
    {
      this.ProjManager.AppName = cAppName;
    }

    /// <summary>
    /// With no start project set, the first entry of Projects.LxTItems, or else of the default
    /// list, supplies both location and name. Example: with no "sp" resource and a first entry
    /// "Town" at C:\t.xml, this reads ("Town", "C:\t.xml"). A start project taken from the resource
    /// is read with an empty name. With nothing at all, the parameterless ReadProject runs.
    /// </summary>
    public void LoadProject()
    {
      string projectName = string.Empty;
      if (string.IsNullOrWhiteSpace(this._StartProject))
      {
        ProjectDef pdef = Projects.LxTItems.Concat(_DefaultProjects).FirstOrDefault();
        if (pdef != null)
        {
          this._StartProject = pdef.Location;
          projectName = pdef.Name;
        }
      }
      
      if (string.IsNullOrWhiteSpace(this._StartProject))
      {
        this.ProjManager.ReadProject();
      }
      else
      {
        this.ProjManager.ReadProject(projectName, this._StartProject);
      }
    }

    /// <summary>
    /// Looks up the loaded location, ignoring case, among the listed and default entries, so a
    /// known entry keeps its own name; otherwise a new entry is built from the event's name and
    /// location. Either way the entry goes to the top of Projects and Projects.cfg is rewritten
    /// before ProjectLoaded is raised.
    /// </summary>
    private void ProjectManager_ProjectLoaded(object sender, ProjectLoadEventArgs e)
    {
      ProjectDef pdef = this.FindProjectDef(e.ProjectLocation);
      if (pdef != null)
      {
        this.RefreshUserProjects(pdef);
      }
      else
      {
        this.RefreshUserProjects(new ProjectDef(e.ProjectName, e.ProjectLocation));
      }

      if (ProjectLoaded != null)
      {
        ProjectLoaded(this, new EventArgs());
      }
    }

    private void ProjectManager_ProjectLoadFailed(object sender, ProjectLoadEventArgs e)
    {
      MsgBox.ShowOK(e.ErrMessage, "Načítání projektu");
    }

    public void SaveProject()
    {
      if (string.IsNullOrWhiteSpace(this.ProjManager.ProjectLocation))
      {
        this.SaveProjectAs();
        return;
      }

      if (this.ProjManager.ProjectLocation.ToLower().StartsWith("http"))
      {
        this.SaveProjectAs();
        return;
      }

      XDocument doc = this.ProjManager.CreateProjectDoc();
      if (this.SaveProject(doc, this.ProjManager.ProjectLocation))
        this.NotifyProjectSaved();
    }

    /// <summary>
    /// The saved file's name without extension becomes the project name; for example,
    /// C:\maps\Town.xml gives "Town".
    /// </summary>
    private void SaveProjectAs()
    {
      string cFileName = this.SaveCustomProject();
      if (!string.IsNullOrWhiteSpace(cFileName))
      {
        this.NotifyProjectSaved(Path.GetFileNameWithoutExtension(cFileName), cFileName);
      }
    }

    /// <summary>
    /// Returns the chosen path only after a successful write. It returns null when the kernel gives
    /// no document, when the dialog is cancelled, or when the write fails, which SaveProject has
    /// already reported.
    /// </summary>
    private string SaveCustomProject()
    {
      XDocument doc = this.ProjManager.CreateProjectDoc();
      if (doc != null)
      {
        SaveFileDialog sfd = new SaveFileDialog();
        sfd.DefaultExt = this.ProjManager.ProjectFileExtension;
        // With an extension of "xml", the filter reads "xml |*.xml|All Files|*.*"; the open dialog
        // builds the same pattern.
        sfd.Filter = string.Format("{0} |*.{0}|All Files|*.*", this.ProjManager.ProjectFileExtension);

        if (sfd.ShowDialog() != true)
          return null;
        else
        {
          if (this.SaveProject(doc, sfd.FileName))
          {
            return sfd.FileName;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Any exception from the write shows the failure message and yields false, so callers report
    /// success only on true.
    /// </summary>
    private bool SaveProject(XDocument cDoc, string cFileName)
    {
      try
      {
        cDoc.Save(cFileName);
        return true;
      }
      catch (Exception e)
      {
        this.NotifySaveProjectFailed();
        return false;
      }
    }

    /// <summary>
    /// The name is left empty. When the load succeeds, the ProjectLoaded handler adds the address
    /// to Projects with the name the kernel reports.
    /// </summary>
    private void LoadCustomProjectFromUrl()
    {
      if (!string.IsNullOrWhiteSpace(this.CustomProjectUrl))
      {
        this._ProjManager.ReadProject(string.Empty, this.CustomProjectUrl);
        this.ProjectUrlPickerPanelVisible = false;
      }
    }

    /// <summary>
    /// A file is read only if its extension, lower-cased, equals "." plus ProjectFileExtension; for
    /// example, Plan.XML matches an extension of "xml". Any exception, including one from parsing
    /// the XML, is caught and dropped without a message.
    /// </summary>
    private void LoadCustomProject()
    {
      try
      {
        OpenFileDialog dlg = new OpenFileDialog();
        dlg.Filter = string.Format("{0} |*.{0}|All Files|*.*", this.ProjManager.ProjectFileExtension);
        dlg.Multiselect = false;

        if (dlg.ShowDialog() != true)
          return;

        FileInfo file = new FileInfo(dlg.FileName);
        if (file != null && file.Extension.ToLower() == string.Format(".{0}", this.ProjManager.ProjectFileExtension))
        {
          this.ProjManager.ReadProject(XDocument.Load(file.FullName), Path.GetFileNameWithoutExtension(file.Name), file.FullName, true);
        }
      }
      catch (Exception e)
      {
      }
    }

    /// <summary>
    /// Points the kernel at the new name and location, so a later Save overwrites this file. It
    /// then puts the matching entry, or a new one, at the top of Projects and shows the saved
    /// message.
    /// </summary>
    public void NotifyProjectSaved(string cProjectName, string cProjectLocation)
    {
      ProjManager.ProjectName = cProjectName;
      ProjManager.ProjectLocation = cProjectLocation;

      ProjectDef pdef = this.FindProjectDef(cProjectLocation);
      if (pdef != null)
      {
        this.RefreshUserProjects(pdef);
      }
      else
      {
        this.RefreshUserProjects(new ProjectDef(cProjectName, cProjectLocation));
      }

      NotifyProjectSaved();
    }

    /// <summary>
    /// The first call builds the settings control with this object as its DataContext and opens it
    /// as a panel. Later calls only reopen the panel found under the same name, if there is one.
    /// </summary>
    private void TryOpenSettings()
    {
      string panelName = "DFPxProjectSettingsPanel";
      if (this._SettingsUC == null)
      {
        this._SettingsUC = new ProjectSettingsUC();
        this._SettingsUC.DataContext = this;
        _PanelManager.TryOpenPanel(_SettingsUC, panelName, "Nastavení projektů", false, true, true);
      }
      else
      {
        FloatingPanel panel = _PanelManager.FindPanel(panelName);
        if (panel != null)
          panel.PanelIsClosed = false;
      }
    }

    public void NotifyProjectSaved()
    {
      Message = "Projekt byl uložen.";
    }

    public void NotifySaveProjectFailed()
    {
      this.NotifySaveProjectFailed("Uložení projektu selhalo.");
    }

    public void NotifySaveProjectFailed(string cMessage)
    {
      MsgBox.ShowOK(cMessage, "Ukládání projektu");
    }

    /// <summary>
    /// Default entries added here live only in memory.
    /// </summary>
    public void AddDefaultProject(string cName, string cUri)
    {
      DefaultProjects.Add(new ProjectDef(cName, cUri));
    }

    /// <summary>
    /// ProjectDef parses the single string. It takes either a leading quoted name followed by a
    /// location, or a bare location whose file name becomes the name.
    /// </summary>
    public void AddDefaultProject(string cUri)
    {
      DefaultProjects.Add(new ProjectDef(cUri));
    }

    #region Setting resolvers

    /// <summary>
    /// Order matters: recent projects are read first, then defaults from the file, then the
    /// resources. As a result, the "dp" resource default is appended after those from
    /// DefaultProjects.cfg.
    /// </summary>
    private void ResolveProjects()
    {
      ResolveUserProjects();      
      ResolveUserDefaultProjects();
      if (Application.Current.Resources.Contains("sp"))
      {
        _StartProject = (string)Application.Current.Resources["sp"];
      }
      if (Application.Current.Resources.Contains("dp"))
      {
        AddDefaultProject((string)Application.Current.Resources["dp"]);
      }
    }

    /// <summary>
    /// Each non-blank line of Projects.cfg becomes one entry, in file order; a missing file leaves
    /// the list empty.
    /// </summary>
    private void ResolveUserProjects()
    {
      string userProjectFile = GetConfigProjectsFileName();
      if (File.Exists(userProjectFile))
      {
        foreach (string projSettingsStr in File.ReadAllLines(userProjectFile, Encoding.UTF8).Where(x => !String.IsNullOrWhiteSpace(x)))
        {
          Projects.TryAddValue(new ProjectDef(projSettingsStr));
        }
      }
    }

    /// <summary>
    /// Removes every entry whose location equals the given one, ignoring case, and inserts the
    /// given entry at index 0 if it has a location. It then rewrites Projects.cfg from all entries
    /// that have a location. Example: [B, A] becomes [A, B] after loading A. Passing null skips
    /// both list steps and only rewrites the file, which is how removals are saved.
    /// </summary>
    private void RefreshUserProjects(ProjectDef cLastProject)
    {
      // ToArray copies the matches, so removing them does not disturb the enumeration.
      foreach (ProjectDef prdef in _Projects.ISrc.Where(x => cLastProject != null && x.Location.Equals(cLastProject.Location, StringComparison.InvariantCultureIgnoreCase)).ToArray())
      {
        Projects.TryRemoveValue(prdef);
      }
      
      if (cLastProject != null && cLastProject.IsValid)
      {
        Projects.TryInsertValue(0, cLastProject);
        Projects.Refresh();
      }

      string userProjectFile = GetConfigProjectsFileName();
      // The config folder is created on the first write, since it may not exist yet.
      if (!Directory.Exists(Path.GetDirectoryName(userProjectFile)))
      {
        Directory.CreateDirectory(Path.GetDirectoryName(userProjectFile));
      }

      // Each entry is written as SettingsEntry: the bare location when the name equals its file
      // name, otherwise the quoted name followed by the location. ResolveUserProjects parses these
      // lines back.
      File.WriteAllLines(userProjectFile,
         Projects.ISrc.Where(x => x.IsValid).Select(x => x.SettingsEntry).ToArray(),
         Encoding.UTF8);
    }

    /// <summary>
    /// Defaults are read straight into the field, and blank lines are skipped.
    /// </summary>
    private void ResolveUserDefaultProjects()
    {
      string userDefPatternFile = GetConfigDefaultProjectsFileName();
      if (File.Exists(userDefPatternFile))
      {
        foreach (string projSettingsStr in File.ReadAllLines(userDefPatternFile, Encoding.UTF8).Where(x => !String.IsNullOrWhiteSpace(x)))
        {
          _DefaultProjects.Add(new ProjectDef(projSettingsStr));
        }
      }      
    }

    /// <summary>
    /// One confirmation covers all selected entries, and each is then removed without asking. The
    /// selection is copied first because the removals change it, and the file is rewritten once per
    /// removed entry.
    /// </summary>
    private void RemoveSelectedProjects()
    {
      if (MsgBox.ShowOKCancel("Opravdu odstranit vybrané projekty ze seznamu?", "Odstranění projektů"))
      {
        foreach (ProjectDef prdef in Projects.SxT.ToArray())
        {
          this.RemoveSelectedProject(prdef, false);    
        }
      }
    }

    /// <summary>
    /// Passing false skips the confirmation, for callers that have already asked.
    /// </summary>
    private void RemoveSelectedProject(ProjectDef cProjectDef, bool cShowMessage)
    {
      if (cShowMessage)
      {
        if (!MsgBox.ShowOKCancel("Opravdu odstranit projekt ze seznamu?", "Odstranění projektu"))
        {
          return;
        }
      }
      Projects.TryRemoveValue(cProjectDef);
      this.RefreshUserProjects(null);
    }

    /// <summary>
    /// Projects entries are searched before defaults, so a Projects entry wins when both share a
    /// location.
    /// </summary>
    private ProjectDef FindProjectDef(string cProjectLocation)
    {
      return this.Projects.LxTItems.Concat(_DefaultProjects).FirstOrDefault(x => x.Location.Equals(cProjectLocation, StringComparison.InvariantCultureIgnoreCase));
    }

    #region Config utils

    /// <summary>
    /// The folder is the user's Personal folder joined with the "AppName" application setting.
    /// </summary>
    private string GetConfigFolder()
    {
      string appName = System.Configuration.ConfigurationManager.AppSettings["AppName"];
      return System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal), appName);
    }

    private string GetConfigProjectsFileName()
    {
      return System.IO.Path.Combine(this.GetConfigFolder(), "Projects.cfg");
    }

    private string GetConfigDefaultProjectsFileName()
    {
      return System.IO.Path.Combine(this.GetConfigFolder(), "DefaultProjects.cfg");
    }

    #endregion

    #endregion

  }
}
