/*
 * Rebuilds the shared map state from a project XML document. It takes the first GISKernel element,
 * clears the map resource groups and reloads them from its MapResourceManager child, then uses
 * MapManagerLoader to turn the MapManager child into map definitions. It then clears the existing
 * maps and adds each definition to the MapManager. The ProjectSources instance is shared with the
 * writer, so reading replaces what a later write will serialize. ReadProject reports success as a
 * bool and records the ID of the active map.
 */
using System;
using System.Linq;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.WebGIS.Kernel.MapResources;
using Solvelin.WebGIS.Kernel.Project.Definitions;
using Solvelin.WebGIS.Kernel.Project.XML;

using System.Xml.Linq;


namespace Solvelin.WebGIS.Kernel.Project
{
    /// <summary>
    /// ProjectReader načítá projekt ve formě XDocument
    /// </summary>
    internal class ProjectReader
    {
        #region Properties

        /// <summary>
        /// Zdroje map
        /// </summary>
        private ProjectSources ProjectSources { get; set; }

        public XDocument CurrentProject { get; set; }

        public string ActiveMapID { get; set; }

        #endregion

        #region  Konstruktor , inicializace

        public ProjectReader( ProjectSources Sources)
        {
            this.ProjectSources = Sources;
        }
        #endregion

        /// <summary>
        /// Returns true once every map has been added. Any exception yields false, including the
        /// one First throws when no GISKernel element exists, and by then resource groups or maps
        /// may already have been removed.
        /// </summary>
        public bool ReadProject(XDocument Source)
        {
            try
            {
                XElement kernel = null;

                if (Source.Descendants("GISKernel") != null)
                {
                    kernel = Source.Descendants("GISKernel").First();
                }  

                if (kernel != null)
                {
                    string strVersion = kernel.Attribute("Version").Value;
                    double version = XMLParser.ParseDouble(strVersion);

                    MapResourceManager mapResources = this.ProjectSources.MapResourceManager;
                    mapResources.RemoveAllGroups();
                    //Načtení resources (stažení)
                    MapResourceManagerLoader rsrcsmgrLoader = new MapResourceManagerLoader(mapResources);
                    rsrcsmgrLoader.Load(kernel.Element("MapResourceManager"));

                    //Vytvoření definice map
                    MapManagerLoader mapsmgrLoader = new MapManagerLoader();
                    mapsmgrLoader.Load(kernel.Element("MapManager"));

                    //Vytvoření map načtených z projektu
                    MapManager mapManagr = ProjectSources.MapManager;
                    mapManagr.RemoveAllMaps();
                    MapManagement.MapDefinition aMap1 = null;
                    // Maps are added in document order; if several are marked active, the last one
                    // for which AddMap returned non-null becomes the active map.
                    foreach (MapManagerLoader.MapDef mapDef in mapsmgrLoader.Maps)
                    {
                        MapManagement.MapDefinition aMap2 = mapManagr.AddMap(mapDef.MapID, mapDef.MapName, mapDef.Layers, mapDef.CustomExtent, mapDef.CustomGraphics);
                        if((aMap2!=null) && mapDef.MapIsActive)
                        {
                            aMap1 = aMap2;
                        }
                    }

                    // When no added map is marked active, ActiveMapID keeps the value it had
                    // before this call.
                    if(aMap1 != null)
                    {
                        this.ActiveMapID = aMap1.MapID;
                    }
                    return true;

                }

                return false;
            }
            catch (Exception)
            {
                return false; //Když se to nepovede, tak vlastně nepotřebuju hlášku
            }
        }

    }
}
