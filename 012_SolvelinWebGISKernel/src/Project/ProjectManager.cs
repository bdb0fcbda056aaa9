using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Linq;
using Solvelin.WebGIS.Kernel.Interfaces;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.WebGIS.Kernel.Project.XML;
using Solvelin.WPFTools;

namespace Solvelin.WebGIS.Kernel.Project
{
    public class ProjectManager : ViewModelBase, IProjectManager
    {
        #region Deklarace událostí

        public event EventHandler<ProjectLoadEventArgs> ProjectLoaded;

        public event EventHandler<ProjectLoadEventArgs> ProjectLoadFailed;

        #endregion

        #region Properties

        private string _ProjectFileExtension = "wgp";
        public string ProjectFileExtension { get { return _ProjectFileExtension; } set { if (!object.Equals(value, _ProjectFileExtension)) { _ProjectFileExtension = value; NotifyPropertyChanged(() => this.ProjectFileExtension); } } }

        /// <summary>
        /// Název aplikace
        /// Jméno aplikace je zapsáno do ReSetu projektu (XDOC) jako jeden z atributů uzlu Project.
        /// </summary>

        public string AppName { get; set; }

        private string _ProjectName;
        public string ProjectName { get { return _ProjectName; } set { if (!object.Equals(value, _ProjectName)) { _ProjectName = value; NotifyPropertyChanged(() => this.ProjectName); } } }

        private string _ProjectLocation;
        public string ProjectLocation { get { return _ProjectLocation; } set { if (!object.Equals(value, _ProjectLocation)) { _ProjectLocation = value; NotifyPropertyChanged(() => this.ProjectLocation); IsLocal = System.IO.File.Exists(this.ProjectLocation); } } }

        private bool _IsLocal;
        public bool IsLocal { get { return _IsLocal; } private set { if (!object.Equals(value, _IsLocal)) { _IsLocal = value; NotifyPropertyChanged(() => this.IsLocal); } } }

        public string ActiveMapID { get { return ProjectReader.ActiveMapID; } }

        /// <summary>
        /// ProjectWritter slouží k zapsání projektu do XDOC/ReSet
        /// </summary>
        private ProjectWritter ProjectWritter { get; set; }

        /// <summary>
        /// Instance ProjectReader slouží k načtení projektu
        /// </summary>
        private ProjectReader ProjectReader { get; set; }

        /// <summary>
        /// Již vytvořené zdroje (Resources) (jsou referencovány v Project writteru i readeru. Zdroje se načítají/zapisují z/do zdrojů tvořících projekt
        /// </summary>
        protected ProjectSources ProjectSources { get; set; }

        #endregion



        #region Konstruktory a inicializace
        
        public ProjectManager(ProjectSources cProjectSources)
        {
            this.ProjectSources = cProjectSources;
            this.ProjectReader = new ProjectReader(cProjectSources);
            ProjectWritter = new ProjectWritter(cProjectSources);
        }

        public XDocument CreateProjectDoc()
        {
            return ProjectWritter.WriteProject(AppName);
        }

        public byte[] CreateProjectSource()
        {
            XDocument project = ProjectWritter.WriteProject(AppName);

            using (MemoryStream mStream = new MemoryStream())
            {
                project.Save(mStream);
                return mStream.ToArray();
            }
        }

        /// <summary>
        /// Tato přetížená verze je vyvolávána při navigaci bez zadání webového projektu.
        /// </summary>
        public void ReadProject()
        {
            string project = @"<?xml version=""1.0"" encoding=""utf-8"" standalone=""yes""?>
<Project Application=""WebGISKernel"">
  <GISKernel Version=""1"">
    <MapResourceManager Version=""1"">
    </MapResourceManager>
    <MapManager Version=""1"">
      <XMapLayers>
      </XMapLayers>
      <Maps>
        <Map ID=""Empty"" Name=""Mapa"" Active=""true"">
          <Extent XMin=""-975203"" YMin=""-1291512"" XMax=""-397066"" YMax=""-868485"" />
          <MapLayers>
          </MapLayers>
        </Map>
      </Maps>
    </MapManager>
  </GISKernel>
</Project>";

            ReadProject(XDocument.Parse(project), "Empty", string.Empty);
        }

        public void ReadProject(string cProjectName, string cUri)
        {
            if (File.Exists(cUri))
            {
                ReadProjectFromFile(cProjectName, cUri);
            }
            else
            {
                ReadProjectFromUrl(cProjectName, cUri);
            }
        }


        public void ReadProject(XDocument cSource, string cProjectName, string cProjectLocation)
        {
            ReadProject(cSource, cProjectName, cProjectLocation, false);
        }
        
        /// <summary>
        /// Zdroje se vytváří na základě projektu načteného ve formě XDoc
        /// </summary>
        /// <param name="Source"></param>
        /// <param name="cProjectName"></param>
        /// <param name="cProjectLocation"></param>
        public void ReadProject(XDocument cSource, string cProjectName, string cProjectLocation, bool cSetActiveMap)
        {
            ReadProjectFromXDoc(cSource, cProjectName, cProjectLocation, cSetActiveMap);
        }


        /// <summary>
        /// Načítaní zdrojů z XDoc (ReSet projektu). V rámci načítání je prováděno i značení neplatnosti projektu 
        /// (vyjímka je vyhozena a zachycena)
        /// </summary>
        /// <param name="cSource"></param>
        /// <param name="cProjectName"></param>
        /// <param name="cProjectLocation"></param>
        private void ReadProjectFromXDoc(XDocument cSource, string cProjectName, string cProjectLocation, bool cSetActiveMap)
        {
            if (ProjectReader != null)
            {
                bool readResult = ProjectReader.ReadProject(cSource);

                if (readResult)
                {
                    if (cSetActiveMap)
                    {
                        ProjectSources.MapManager.SetActiveMap(ProjectReader.ActiveMapID);
                    }
                }

                NotifyProjectLoaded(cProjectName, cProjectLocation);
                
            }
        }

        /// <summary>
        /// Načte projekt z lokálního souboru.
        /// </summary>
        /// <param name="cProjectName"></param>
        /// <param name="cFileName"></param>
        private void ReadProjectFromFile(string cProjectName, string cFileName)
        {
            if (!File.Exists(cFileName))
            {
                NotifyLoadProjectFailed($"Projekt {cFileName} nenalezen.");
                return;
            }

            try
            {
                XDocument xProject = XDocument.Load(cFileName);
                if (xProject != null)
                {
                    string projName = string.IsNullOrWhiteSpace(cProjectName)
                                        ? Path.GetFileName(cFileName)
                                        : cProjectName;

                    ReadProjectFromXDoc(xProject, projName, cFileName, true);
                }
            }
            catch (Exception)
            {
                NotifyLoadProjectFailed($"Projekt {cFileName} se nepodařilo načíst.");
            }
        }

        /// <summary>
        /// Načte projekt z aplikačního serveru.
        /// Tato metoda je zpracována paralelně, po stažení je vyvolána událost dokončení stahování.
        /// Deserializace projektu je prováděna po doběhnutí vlákna pro stahování projektu.
        /// </summary>
        /// <param name="cUrl"></param>
        private void ReadProjectFromUrl(string cProjectName, string cUrl)
        {
            if (string.IsNullOrEmpty(cUrl))
            {
                NotifyLoadProjectFailed($"Chybí URL adresa projektu");
                return;
            }

            using (WebClient cClient = new WebClient())
            {
                Uri xSource = new Uri(cUrl);
                cClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(wc_DownloadStringCompleted);
                cClient.DownloadStringAsync(xSource, new ProjectDef() {Name = cProjectName, Location = cUrl});
            }
        }

        /// <summary>
        /// Na základě ukončení stahování projektu se načítání projektu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">Argumenty. e.Result obsahuje projekt uložený jako string</param>
        void wc_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (!e.Cancelled && (e.Error == null))
            {
                if (e.Result.Length == 0)
                {
                    NotifyLoadProjectFailed("Projekt je prázdný.");
                    return;
                }

                try
                {
                    XDocument xProject = null;
                    XmlReaderSettings xSettings = new XmlReaderSettings() { DtdProcessing = DtdProcessing.Parse, XmlResolver = null, MaxCharactersFromEntities = 10000000, IgnoreWhitespace = true };
                    using (XmlReader xReader = XmlReader.Create(new StringReader(e.Result), xSettings))
                    {
                        xProject = XDocument.Load(xReader);
                    }

                    ProjectDef projDef = (ProjectDef)e.UserState;
                    string projName = string.IsNullOrWhiteSpace(projDef.Name)
                                        ? Path.GetFileName(projDef.Location)
                                        : projDef.Name;

                    ReadProjectFromXDoc(xProject, projName, projDef.Location, true);
                }
                catch (Exception)
                {
                    NotifyLoadProjectFailed("Chyba při čtení projektu.");
                }
            }
            else
            {
                NotifyLoadProjectFailed($"Chyba při stahování projektu.\nCancel={e.Cancelled}, Error={(e.Error==null?"-":e.Error.Message)}");
            }
        }

        /// <summary>
        /// Emituje a nastaví název a umístění úspěšně načteného projektu.
        /// </summary>
        /// <param name="cProjectName"></param>
        /// <param name="cProjectLocation"></param>
        private void NotifyProjectLoaded(string cProjectName, string cProjectLocation)
        {
            this.ProjectName = cProjectName;
            this.ProjectLocation = cProjectLocation;

            if (ProjectLoaded != null)
            {
                ProjectLoaded(this, new ProjectLoadEventArgs() { ProjectName = cProjectName, ProjectLocation = cProjectLocation });
            }
        }

        /// <summary>
        /// Emituje neúspěšné načtení projektu bez zadání chybové hlášky -> výchozí hláška
        /// </summary>
        private void NotifyProjectLoadFailed()
        {
            NotifyLoadProjectFailed("Načtení projektu selhalo.");
        }

        /// <summary>
        /// Emituje neúspěšné načtení projektu se zadanou chybovou hláškou.
        /// </summary>
        /// <param name="cMessage"></param>
        private void NotifyLoadProjectFailed(string cMessage)
        {
            //Nastavovat projekt v rámci ProjectManageru nemusí přesně odpovídat/synchronizovat se zdroji, které to spravují  (ProjectMapResourceManager)
            ReadProject();

            if (ProjectLoadFailed != null)
            {
                ProjectLoadFailed(this, new ProjectLoadEventArgs() { ErrMessage = cMessage});
            }


        }

        #endregion






    }
}
