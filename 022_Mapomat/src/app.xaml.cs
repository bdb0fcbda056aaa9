using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Solvelin.WPFTools.App;
using ApplicationBase;
using ApplicationBase.Support;


namespace Mapomat
{
    /// <summary>
    /// Eigenschaftslogik für "App.xaml"
    /// </summary>
    public partial class App : Application
    {
        // das hier ist gedacht, um die globale Fehlerbehandlung ranzudrcken
        AppBootstrapper _BootStrapper;

        public App()
        {
            this.Startup += this.Application_Startup;
            this.Exit += this.Application_Exit;
            this.DispatcherUnhandledException += this.Application_UnhandledException;

        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // leeres Fenster aufmachen damit Splashscreen verschwindet
            Application.Current.MainWindow = new Window();
            // The placeholder window has to be shown before the bootstrapper runs, because the
            // title, icon and F11 handler are then set on whatever MainWindow is current.
            Application.Current.MainWindow.Show();

            // Daten vorbereiten erstmal
            const string defaultTitle = "MapoMat";

            // init params aus der App Config holen und parsen
            this.SetInitParams(e);

            // BootStrapper starten
            this._BootStrapper = new AppBootstrapper();
            this._BootStrapper.Run();

            // was am Ende die MainView sein wird
            // auch falls ein Fehler kommt, wird erst das andere Fenster geschlossen dann der Fehler gezeigt
            Application.Current.MainWindow.Title = defaultTitle;
            Application.Current.MainWindow.Icon = BitmapFrame.Create(GetResourceStream(new Uri("favicon.ico", UriKind.RelativeOrAbsolute)).Stream);
            Application.Current.MainWindow.KeyUp += (o, p) =>
                {
                    if(p.Key==System.Windows.Input.Key.F11)
                        FullScreenManager.SetFullScreen();
                };
            
            return;
        }

        private void Application_Exit(object sender, EventArgs e)
        {
        }

        void Application_UnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Before Startup has created the bootstrapper there is nowhere to log, so the
            // exception is left unhandled.
            if (this._BootStrapper == null)
                return;
            this._BootStrapper.AppDataContext.LogAppException(e.Exception);
            // Marking the exception handled keeps the application running after it has been
            // logged.
            e.Handled = true;
        }

        private void SetInitParams(StartupEventArgs e)
        {
            var res = this.Resources;
            var args = e.Args.ToList();
            // With no arguments this is null and nothing is stored.
            var pathToSavedProject = args.FirstOrDefault();

            if (pathToSavedProject != null)
                if (File.Exists(pathToSavedProject))
                {
                    // Only an existing file counts as a saved project; its path is stored under
                    // the key "sp" and taken out of the list, so the parameter parser sees only
                    // the remaining arguments.
                    res.Add("sp", pathToSavedProject);
                    args.RemoveAt(0);
                }
            // ResourceDictionary.Add throws on a duplicate key, so a parameter named "sp" or given
            // twice fails during startup.
            foreach (var pair in new AppParamsHandler().ParseParameters(args))
                res.Add(pair.Key, pair.Value);
        }
    }
}
