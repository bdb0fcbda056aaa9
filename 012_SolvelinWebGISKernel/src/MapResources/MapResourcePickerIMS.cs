/*
 * Lists the services of an ArcIMS server as picker rows. The constructor takes the server URL from
 * the application resource "ArcIMSUrl". Load clears the output and starts an IMSServices request
 * whose success and failure events both detach the handlers before they act. A successful reply is
 * parsed as XML, and each SERVICE element's name becomes an IMS map service resource at the target
 * URL. Filter accepts every row.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Data;
using System.Xml.Linq;

using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;
using Solvelin.WPFTools.Common;

using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Tasks;
using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.WebGIS.ServiceLayer;
using Solvelin.WebGIS.ServiceLayer.IMS;
using Solvelin.WebGIS.ServiceLayer.IMS.ArcXML;
using System.Windows.Controls;



namespace Solvelin.WebGIS.Kernel.MapResources
{
    public class MapResourcePickerIMS : MapResourcePickerBase
    {
        //------------------------------------------------------------
        //------------------------------------------------------------
        #region "Public accessors"

        #endregion "Public accessors"
        //------------------------------------------------------------
        //------------------------------------------------------------
        #region "Constructors"

        public MapResourcePickerIMS(MapResourceManager cMapResourceManager, MapManager cMapManager)
            : base(cMapResourceManager, cMapManager)
        {
            // If the resource is missing or not a string, the cast yields null and that null
            // becomes the target URI string.
            SetTargetUrl(new Solvelin.WPFTools.Common.UriDef(Application.Current.Resources["ArcIMSUrl"] as string, "mapserver", string.Empty ));
        }
        #endregion "Constructors"
        //------------------------------------------------------------
        //------------------------------------------------------------
        #region "Public methods"
        #endregion "Public methods"
        //------------------------------------------------------------
        //------------------------------------------------------------
        #region "Protected methods"

        protected override void Load()
        {
            // Unlike the AGS picker, no busy flag or URL check guards this load.
            Preload();
            
            IMSServices aComunicator = new IMSServices(TargetURL.UriString);
            aComunicator.OnExecuteCompleted += new NetCommunicatorEventHandler(pComunicator_OnExecuteCompleted);
            aComunicator.OnFailed += new NetCommunicatorEventHandler(pComunicator_OnFailed);

            aComunicator.Execute(-1);
        }

        /// <summary>
        /// On failure the list becomes empty rather than null, so bound views show no rows.
        /// </summary>
        void pComunicator_OnFailed(NetComunicator sender, string e)
        {
            ResetComunicator(sender);
            Output.Source = new List<MapResourcePickerResDef>();
            TotalItems = 0;
        }

        void pComunicator_OnExecuteCompleted(NetComunicator sender, string e)
        {
            ResetComunicator(sender);
            ParseIMSOutput(e);
        }

        /// <summary>
        /// Collects SERVICE elements at any depth; each one must carry a name attribute. The name
        /// fills both Name and ServiceName, and every row shares the target URL.
        /// </summary>
        private void ParseIMSOutput(string e)
        {
            XDocument aDocument = XDocument.Parse(e); ;
            var aItems = aDocument.Descendants("SERVICE");
            var aServices = aItems.Select(x => x.Attribute("name").Value);

            List<MapResourcePickerResDef> aResult = new List<MapResourcePickerResDef>();
            foreach (string aService in aServices)
            {
                BasicMapResource aBMR = new IMSMapServiceLayerResource() { Name = aService, ServiceName = aService, Url = TargetURL.UriString };
               
                // No ServiceInfo or ErrMessage is set here, so these rows carry neither.
                aResult.Add(new MapResourcePickerResDef()
                {
                    MapResourceProxy = new MapResourceProxy(aBMR),
                    ToMapCallback = ToMap
                });
            }

            Output.Source = aResult;
            TotalItems = aResult.Count;
        }

        /// <summary>
        /// Detaching both handlers after either event stops this communicator from calling back
        /// into the picker again. Removal works with new delegate instances because delegates with
        /// the same target and method compare equal.
        /// </summary>
        private void ResetComunicator(NetComunicator cComunicator)
        {
            cComunicator.OnExecuteCompleted -= new NetCommunicatorEventHandler(pComunicator_OnExecuteCompleted);
            cComunicator.OnFailed -= new NetCommunicatorEventHandler(pComunicator_OnFailed);
        }
        
        /// <summary>
        /// IMS rows are never filtered out.
        /// </summary>
        protected override void Filter(object sender, FilterEventArgs e)
        {
            e.Accepted = true;
        }
        #endregion "Protected methods"
    }
}
