using Solvelin.FloatPanel;
using Solvelin.MapoMat.Config;
using Solvelin.AppModules.Interfaces;
using Solvelin.WebGIS.App;
using Solvelin.WebGIS.Project;
using Solvelin.WPFTools;
using System;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Windows;

namespace ApplicationBase
{
    /// <summary>
    /// Hlavní view model aplikace: nastavení, panely, projekty a nástrojové lišty modulů.
    /// </summary>
    public class CustomDataContext : ViewModelBase
    {
        private readonly Solvelin.LogManager.LogManager _LogManager = new Solvelin.LogManager.LogManager();

        /// <summary>
        /// Nastavení aplikace (AppSettings.cfg) s editorem a proxy serverem.
        /// </summary>
        public MapoMatConfigManager ConfigManager { get; private set; }

        public AppFloatingPanelManager PanelManager { get; private set; }

        public ProjectManager ProjectManager { get; private set; }

        /// <summary>
        /// Nástrojové lišty modulů zobrazené v hlavním pohledu.
        /// </summary>
        public ObservableCollection<FrameworkElement> Toolbars { get; private set; }

        public IGISModule GISModule { get; private set; }

        public IPresentationModule PresentationModule { get; private set; }

        /// <summary>
        /// Otevře panel zadaný svým ID (tisk a export, vyhledávání RUIAN).
        /// </summary>
        public System.Windows.Input.ICommand ShowPanelCommand { get; private set; }

        public CustomDataContext()
        {
            Toolbars = new ObservableCollection<FrameworkElement>();
        }

        /// <summary>
        /// Načte nastavení a použije proxy server a TLS.
        /// </summary>
        internal void LoadSettings()
        {
            ConfigManager = new MapoMatConfigManager();
            ConfigManager.Load();
            ConfigManager.ConfigureProxyServer();
            ConfigManager.ConfigureSSL();
            ConfigManager.ExtendedModeChanged += (s, e) => ResolveDefaultProjects();
        }

        /// <summary>
        /// Vytvoří panel manager nad plátnem panelů a manažer projektů.
        /// </summary>
        internal void InitializePanels()
        {
            PanelManager = new AppFloatingPanelManager(new FloatingPanelManager());
            ProjectManager = new ProjectManager(PanelManager);
            ShowPanelCommand = new Solvelin.WPFTools.Commands.GeneralCommand(x => PanelManager.ShowPanel((string)x), x => true);
        }

        /// <summary>
        /// Spustí GIS modul nad panel managerem, ukáže nástrojové lišty jádra, předá jádro manažeru
        /// projektů a načte startovní projekt; správce mapových serverů se spouští, je-li zadán MapServerUrl.
        /// </summary>
        internal void InitializeGISModule()
        {
            GISModule = new Solvelin.AppModules.GISModule.GISModule(PanelManager);
            GISModule.Initialize(null);
            GISKernel kernel = (GISKernel)GISModule.GISKernel;
            foreach (FrameworkElement toolbar in new FrameworkElement[] { kernel.MapToolbar, kernel.TocToolbar, kernel.ScalePicker, kernel.SimpleDrawToolbar,
                kernel.GeometryTaskToolbar, kernel.BufferToolbar, kernel.MapQueryToolbar, kernel.SpatialCatalogCommandLineUC })
            {
                Toolbars.Add(toolbar);
            }
            InitializePresentationModule();
            var mapoMatModule = new Solvelin.AppModules.MapoMatModule.MapoMatModule(GISModule);
            Toolbars.Add(mapoMatModule.Toolbar);
            mapoMatModule.EnableEditing(ConfigManager.Mode.ExtendedMode);
            ConfigManager.ExtendedModeChanged += (s, e) => mapoMatModule.EnableEditing(ConfigManager.Mode.ExtendedMode);
            PanelManager.AddPanel(new Solvelin.Ruian.RuianModule(kernel).View, "DFPxRuian", "RUIAN - katastry a parcely", true, true);
            ProjectManager.SetGISKernel(kernel);
            ProjectManager.SetAppName(ConfigurationManager.AppSettings["AppName"]);
            ProjectManager.LoadProject();
            if (Application.Current.Resources.Contains("MapServerUrl") && !string.IsNullOrWhiteSpace((string)Application.Current.Resources["MapServerUrl"]))
            {
                // No sign-in service belongs to the program, so the configuration is asked for with an empty login token.
                kernel.InitializeMapServerManager(string.Empty);
            }
        }

        /// <summary>
        /// Modul prezentací nad GIS modulem: formáty stránek a šablona layoutu, pohled v panelu.
        /// </summary>
        private void InitializePresentationModule()
        {
            PresentationModule = new Solvelin.AppModules.PresentationModule.PresentationModule();
            PresentationModule.Initialize(GISModule);
            var pages = ApplicationBase.Presentation.PageInfo.StandardPages();
            var templates = new ILayoutTemplateDef[] { new ApplicationBase.Presentation.LayoutTemplateDef() };
            PresentationModule.LayoutManager.SetPages(pages, pages[0]);
            PresentationModule.LayoutManager.SetTemplates(templates);
            PresentationModule.GeorefImageManager.SetPages(pages, pages[0]);
            PresentationModule.GeorefImageManager.SetTemplates(templates);
            PanelManager.AddPanel(PresentationModule.View, "DFPxPresentation", "Tisk a export", true, true);
        }

        /// <summary>
        /// Znovu zařadí výchozí projekt z prostředku "dp" mezi výchozí projekty, pokud tam chybí.
        /// </summary>
        public void ResolveDefaultProjects()
        {
            if (ProjectManager == null || !Application.Current.Resources.Contains("dp"))
            {
                return;
            }
            string location = (string)Application.Current.Resources["dp"];
            if (!ProjectManager.DefaultProjects.Any(x => x.Location.Equals(location, StringComparison.InvariantCultureIgnoreCase)))
            {
                ProjectManager.AddDefaultProject(location);
            }
        }

        /// <summary>
        /// Zaloguje neošetřenou chybu na vzdálený log.
        /// </summary>
        public void LogAppException(Exception ex)
        {
            _LogManager.LogMessage(Solvelin.LogManager.LogManager.GetExceptionMessages(ex), true);
        }
    }
}
