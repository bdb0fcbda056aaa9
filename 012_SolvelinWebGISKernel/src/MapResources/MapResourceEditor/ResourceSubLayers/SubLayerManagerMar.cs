/*
 * Loads the sub-layers of a Mar map service resource. LoadSubLayers builds a service layer from
 * the resource's Url, routes it through the default proxy when the resource asks for it, and
 * starts its initialization. On success the handler turns each layer info into a
 * MapResourceSubLayer and then hands the layer to PostLayerInitialized. Failure goes to the
 * InitializationFailed handler instead.
 */
using Solvelin.WPFTools;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Tasks;
using System;
using System.Collections.ObjectModel;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor.ResourceSubLayers
{
    public class SubLayerManagerMar : SubLayerManagerBase
    {
        internal override void LoadSubLayers(IStructuredMapResource cResource)
        {
            Resource = cResource;
            // The cast throws InvalidCastException if the resource is not a
            // MarMapServiceLayerResource.
            MapResource.ResourceViewModel.MarMapServiceLayerResource pLayerResource = 
                (MapResource.ResourceViewModel.MarMapServiceLayerResource)cResource;
            Layer pLayer = null;
            ServiceLayer.Mar.MarMapServiceLayer pMarMapService = new ServiceLayer.Mar.MarMapServiceLayer();
            pMarMapService.Url = pLayerResource.Url;
            
            if (pLayerResource.UseProxyUrl)
            {
                pMarMapService.ProxyURL = ServiceLayer.UriProxyHandler.DefaultProxyUrl;
            }
            
            pLayer = pMarMapService;

            // Handlers are attached before Initialize so that the outcome is caught even if
            // initialization finishes during the call.
            pLayer.Initialized += new EventHandler<EventArgs>(pLayer_Initialized);
            pLayer.InitializationFailed += new EventHandler<EventArgs>(pLayer_InitializationFailed);

            pLayer.Initialize();

        }

        void pLayer_Initialized(object sender, EventArgs e)
        {
            // If the service reports no layers, SubLayers stays as this empty collection rather
            // than null.
            this.SubLayers = new ObservableCollection<MapResourceSubLayer>();

            ServiceLayer.Mar.MarMapServiceLayer pachtLayer = (ServiceLayer.Mar.MarMapServiceLayer)sender;
            if (pachtLayer.Layers != null)
            {
                SubLayers = new ObservableCollection<MapResourceSubLayer>();
                foreach (ServiceLayer.LayerInfo pLayer in pachtLayer.Layers)
                {
                    SubLayers.Add(new MapResourceSubLayer() { InternalID = pLayer.InternalID, Name = pLayer.Alias });
                }
            }

            this.PostLayerInitialized((Layer)sender);
        }
    }
}
