using Solvelin.WebGIS.Kernel.MapResources;
using ESRI.ArcGIS.Client;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Solvelin.WebGIS.Kernel.Project.Definitions;
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;
using Solvelin.WPFTools.Commands;
using System.Diagnostics;
using Solvelin.WebGIS.Kernel.General;

namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
    /// <summary>
    /// Základ proxy vrstev mapových služeb.
    /// </summary>
    public abstract class ServiceLayerProxy : MapLayerProxy
    {
        #region Public Abstract Properties

        /// <summary>
        /// Basic URL for the service.
        /// </summary>
        public abstract string Url { get; }
        
        /// <summary>
        /// URL for source retrieval or null if not supported
        /// </summary>
        public abstract string SourceUrl { get; }

        /// <summary>
        /// Source layer identification or null if not supported
        /// </summary>
        public abstract System.String SourceIdentifier { get; }
        #endregion

        #region Public Abstract Methods

        /// <summary>
        /// Nastavení viditelnosti vrstvy dle Layers konfigurace.
        /// </summary>
        /// <param name="Layers"></param>
        public abstract void SetLayersVisibility(System.Collections.Generic.Dictionary<int, bool> Layers);

        /// <summary>
        /// Metoda pro definici jestli layer bude nebo nebude používat Proxy.
        /// </summary>
        /// <param name="UseProxyUrl"></param>
        public abstract void SetUseProxyURL(bool UseProxyUrl);

        /// <summary>
        /// Metoda pro zjištění, zda se používá proxy server.
        /// </summary>
        /// <returns></returns>
        protected abstract bool GetUseProxyURL();
        #endregion

        /// <summary>
        /// Mapový resource, ze kterého byla vrstva vytvořena.
        /// </summary>
        public BasicMapResource MapResource { get; set; }

        #region Commands
        /// <summary>
        /// Command pro obsluhu akcí vrstvy (zdroj, metadata, obnovení).
        /// </summary>
        public ICommand ServiceLayerProxyDefaultCommand { get; set; }
        private void ServiceLayerProxyDefault(object Param)
        {
            switch (Param.ToString())
            {
                case "ShowSource":
                    this.ShowSource();
                    break;
                case "ShowMetadata":
                    this.ShowMetadata();
                    break;
                case "RefreshLayer":
                    this.RefreshLayer();
                    break;
            }
        }
        private bool ServiceLayerProxyDefaultCanExecute(object Param)
        {
            return true;
        }
        #endregion

        /// <summary>
        /// Zda vrstva používá proxy server.
        /// </summary>
        public bool UseProxyUrl
        {
            get { return GetUseProxyURL(); }
        }

        /// <summary>
        /// Konstruktor proxy vrstvy služby.
        /// </summary>
        /// <param name="cLayer"></param>
        public ServiceLayerProxy(Layer cLayer)
            : base(cLayer)
        {
            ServiceLayerProxyDefaultCommand = new GeneralCommand(new Action<object>(ServiceLayerProxyDefault), new Func<object, bool>(ServiceLayerProxyDefaultCanExecute));
        }

        /// <summary>
        /// Specifický popis chyby inicializace - u služeb přes https upozorní na certifikát serveru.
        /// </summary>
        /// <returns></returns>
        protected override string GetSpecificInitializationFailureDescription()
        {
            string specificInitializationFailureDescription;
            if (this.Url.StartsWith("https", StringComparison.InvariantCultureIgnoreCase))
            {
                specificInitializationFailureDescription = "Zkontrolujte prosím, jestli Váš prohlížeč podporuje bezpečnostní certifikát serveru, ze kterého pochází mapová služba.";
            }
            else
            {
                specificInitializationFailureDescription = string.Empty;
            }
            return specificInitializationFailureDescription;
        }

        #region Private Methods
        private void ShowSource()
        {
            if (!(string.IsNullOrWhiteSpace(this.SourceUrl)))
            {
                Process.Start(new ProcessStartInfo(General.Support.CheckUrl(this.SourceUrl)) { UseShellExecute = true });
            }
        }

        /// <summary>
        /// Otevření Metadat
        /// </summary>
        public void ShowMetadata()
        {           
            Process.Start(new ProcessStartInfo(General.Support.CheckUrl(this.Metadata.Uri)) { UseShellExecute = true });
        }

        /// <summary>
        /// Osvěžení vrstvy - viz manager.
        /// </summary>
        protected void RefreshLayer()
        {
            if (this.MapLayerHandlerDef != null)
            {
                if (this.MapLayerHandlerDef.OnPreRefresh != null)
                {
                    this.MapLayerHandlerDef.OnPreRefresh.Invoke(this);
                }
            }
        }

        /// <summary>
        /// Obnovení vrstvy.
        /// </summary>
        public void Refresh()
        {
            this.RefreshLayer();
        }
        #endregion

    }

}
