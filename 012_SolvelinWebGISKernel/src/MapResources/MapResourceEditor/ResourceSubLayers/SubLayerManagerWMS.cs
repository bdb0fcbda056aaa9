/*
 * Reads the layer list of a WMS service for the resource editor. LoadSubLayers points a WMS layer
 * at the resource Url, adds the default proxy when the resource asks for it, and starts
 * initialization. On success each service layer becomes a MapResourceSubLayer keyed by InternalID
 * and named by Alias, and then PostLayerInitialized receives the layer.
 */
using Solvelin.WPFTools;
using ESRI.ArcGIS.Client;
using System;
using System.Collections.ObjectModel;
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;
using Solvelin.WebGIS.ServiceLayer.WMS;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor.ResourceSubLayers
{
    public class SubLayerManagerWMS : SubLayerManagerBase
    {
        internal override void LoadSubLayers(IStructuredMapResource cResource)
        {
            Resource = cResource;
            // A resource of any other type makes this cast throw.
            WMSMapServiceLayerResource pLayerResource = (WMSMapServiceLayerResource)cResource;
            Layer pLayer = null;
            WMSMapServiceLayer pWMS = new WMSMapServiceLayer();
            pWMS.Url = pLayerResource.Url;

            if (pLayerResource.UseProxyUrl)
            {
                pWMS.ProxyURL = ServiceLayer.UriProxyHandler.DefaultProxyUrl;
            }

            pLayer = pWMS;

            // Subscribing before Initialize ensures neither outcome event is missed.
            pLayer.Initialized += new EventHandler<EventArgs>(pLayer_Initialized);
            pLayer.InitializationFailed += new EventHandler<EventArgs>(pLayer_InitializationFailed);

            pLayer.Initialize();

        }

        void pLayer_Initialized(object sender, EventArgs e)
        {
            this.SubLayers = new ObservableCollection<MapResourceSubLayer>();

            WMSMapServiceLayer pWMS = (WMSMapServiceLayer)sender;
            // A null Layers list leaves SubLayers empty, not null, before PostLayerInitialized
            // runs.
            if (pWMS.Layers != null)
            {
                SubLayers = new ObservableCollection<MapResourceSubLayer>();
                foreach (ServiceLayer.LayerInfo pLayer in pWMS.Layers)
                {
                    SubLayers.Add(new MapResourceSubLayer() { InternalID = pLayer.InternalID, Name = pLayer.Alias });
                }
            }

            this.PostLayerInitialized((Layer)sender);
        }
    }
}
