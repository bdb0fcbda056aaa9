/*
 * Fetches the image formats a WMS service offers by initializing a separate WMS layer against the
 * given Url. When initialization succeeds, ImageFormats is filled with one WMSImageFormat per
 * format string and OnInit is raised. On failure only OnInitFailed is raised, with null event
 * args, and ImageFormats keeps whatever value it had before.
 */
using Solvelin.WebGIS.Kernel.MapResources.MapResource;
using Solvelin.WebGIS.ServiceLayer;
using Solvelin.WebGIS.ServiceLayer.WMS;
using ESRI.ArcGIS.Client;
using System;
using System.Collections.Generic;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor
{
    public class WMSImageFormatManager
    {
        internal event EventHandler OnInit;
        internal event EventHandler OnInitFailed;

        /// <summary>
        /// Null until the first successful load, so read it only after OnInit fires.
        /// </summary>
        internal List<WMSImageFormat> ImageFormats { get; set; }

        internal void LoadImageFormats(string cUrl, bool cUseProxyUrl)
        {
            WMSMapServiceLayer pLayer = new WMSMapServiceLayer();
            pLayer.Url = cUrl;
            
            if (cUseProxyUrl)
            {
                pLayer.ProxyURL = UriProxyHandler.DefaultProxyUrl;
            }

            pLayer.Initialized += new EventHandler<EventArgs>(pLayer_Initialized);
            pLayer.InitializationFailed += new EventHandler<EventArgs>(pLayer_InitializationFailed);
            pLayer.Initialize();
        }

        void pLayer_InitializationFailed(object sender, EventArgs e)
        {
            if(OnInitFailed != null)
                OnInitFailed(this, null);
        }

        void pLayer_Initialized(object sender, EventArgs e)
        {
            this.ImageFormats = new List<WMSImageFormat>();

            WMSMapServiceLayer pWMS = (WMSMapServiceLayer)sender;
            // With no advertised formats the list stays empty, and OnInit still fires with zero
            // formats.
            if (pWMS.AvailableImageFormats != null)
            {
                ImageFormats = new List<WMSImageFormat>();
                foreach (string pFormat in pWMS.AvailableImageFormats)
                {
                    ImageFormats.Add(new WMSImageFormat(pFormat));
                }
            }

            if (OnInit != null)
                OnInit(this, new EventArgs());
        }
    }
}
