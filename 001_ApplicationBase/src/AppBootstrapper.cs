using ApplicationBase.UC;
using ApplicationBase.VM;
using Solvelin.MapoMat.Config;
using System;
using System.Configuration;
using System.Windows;

namespace ApplicationBase
{
    /// <summary>
    /// Spouští aplikaci: nastavení, přihlášení k proxy serveru, hlavní pohled s panely a projekty.
    /// </summary>
    public class AppBootstrapper
    {
        public CustomDataContext AppDataContext { get; private set; }

        public void Run()
        {
            AppDataContext = new CustomDataContext();
            AppDataContext.LoadSettings();

            // The proxy is tested against the test address of the settings; where it asks for
            // credentials, the login prompt stands in the main window until it is answered.
            string checkUrl = MapoMatConfig.Model.ProxyServer.CheckUrl;
            Uri checkUri;
            if (Uri.TryCreate(checkUrl, UriKind.Absolute, out checkUri))
            {
                new WebProxyManager(ConfigurationManager.AppSettings["AppName"], checkUri.AbsoluteUri, ShowMainView).InitializeWithTest();
            }
            else
            {
                ShowMainView();
            }
        }

        private void ShowMainView()
        {
            AppDataContext.InitializePanels();
            AppDataContext.InitializeGISModule();
            Application.Current.MainWindow.Content = new MainView() { DataContext = AppDataContext };
        }
    }
}
