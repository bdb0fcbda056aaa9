using System;
using Solvelin.WebGIS.Kernel.Project.XML;
using System.Xml.Linq;
namespace Solvelin.WebGIS.Kernel.Project
{
    /// <summary>
    /// ProjectWritter slouží k zapsání projektu do XDOC/ReSet
    /// </summary>
    internal class ProjectWritter
    {
        #region Const

        //Verze projektu (zatím neřešeno)
        const string Version = "1";

        #endregion

        #region Properties

        private ProjectSources ProjectSources { get; set; }

        public XDocument CurrentProject { get; set; }

        public string AppName { get; set; }

        #endregion

        #region  Konstruktor , inicializace

        public ProjectWritter(ProjectSources Sources)
        {
            this.ProjectSources = Sources;
            this.AppName = "NoNameApp";
        }
        #endregion

        #region Zapsání projektu z Resources
        /// <summary>
        /// Projekt je zapsán do XDocumentu (ReSetu projetu)
        /// </summary>
        /// <param name="AppName"></param>
        /// <returns></returns>
        public XDocument WriteProject(string AppName)
        {
            this.AppName = AppName;
            SetCurrentProject();
            return CurrentProject;
        }
        #endregion

        #region Vypsání jednotlivých částí projektu do XML
        /// <summary>
        /// Samotné vygenerování definice projektu
        /// </summary>
        private void SetCurrentProject()
        {
            //XML dokument projektu
            XDocument xDoc = new XDocument(
                        new XDeclaration("1.0", "UTF-8", "yes")
                        );


            //Jméno kořenového elementu projektu
            XElement xProject = new XElement("Project");

            //Atribut kořenového elementu projektu
            xProject.Add(new XAttribute("Application", AppName));

            //Element GISKernel (gistemplate) -- pole pouze s GIStemplate!
            xProject.Add(CreateXGISKernel());

            xDoc.Add(xProject);
            this.CurrentProject = xDoc;
        }

        /// <summary>
        /// Jméno elementu < GIStemplate >
        /// Vytvoření jednotlivých elementů kernelu. (mapresources,mapmanager)
        /// </summary>
        /// <returns></returns>
        internal XElement CreateXGISKernel()
        {
          //  Jméno elementu < GIStemplate >
            XElement xKernel = new XElement("GISKernel");
            xKernel.Add(new XAttribute("Version", Version));
          //  Vypsání resources do elementu < MapResourceManager >
           // Instanciace jednotlivých serializerů
            MapResourceManagerSerializer mngRsrsSerializer = new MapResourceManagerSerializer();
            XElement xRsrs = mngRsrsSerializer.Serialize(this.ProjectSources.MapResourceManager);
            xKernel.Add(xRsrs);

            MapManagerSerializer mapMngrSerializer = new MapManagerSerializer();
            XElement xMapMngr = mapMngrSerializer.Serialize(this.ProjectSources.MapManager);
            xKernel.Add(xMapMngr);

            return xKernel;
        }
        #endregion



    }
}
