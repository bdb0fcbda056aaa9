/*
 * Runs the settings lifecycle. Load fills the shared model, and the show-editor command opens a
 * modal window over that same model. The window's OK path saves to disk and then applies proxy and
 * TLS settings to the whole process. The constructor copies the system web proxy and default
 * credentials into SystemInfo before anything replaces them, so "use system settings" refers to
 * those first values. Load must run before the editor, Save or ConfigureProxyServer, because all
 * of them read MapoMatConfig.Model.
 */
using Solvelin.MapoMat.Config.UC;
using Solvelin.WPFTools.Commands;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows;

namespace Solvelin.MapoMat.Config
{
    /// <summary>
    /// Manager řešící konfigurace a nastavení aplikace
    /// </summary>
    public class MapoMatConfigManager : WPFTools.ViewModelBase
    {
        private Model.ModeModel _Mode = null;
        /// <summary>
        /// Exposes the loaded Mode object for binding, and Load assigns it from the shared model.
        /// </summary>
        public Model.ModeModel Mode
        {
           get
           {
               return _Mode;
           }
           set
           {
               if (!Object.Equals(value, _Mode))
               {
                   _Mode = value;
                   NotifyPropertyChanged(() => Mode);
               }
           }
        }

        /// <summary>
        /// Handler události vyvolané v případě když je změněn mód "rozšířený mód práce"
        /// </summary>
        public event EventHandler ExtendedModeChanged;

        public static string DefaultFolderName { get; set; }

        public GenericCommand ShowEditorCommand { get; set; }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public MapoMatConfigManager()
        {
            //  OBecné info o nastaveni IE
            SystemInfo.DefaultWebProxy = WebRequest.DefaultWebProxy;
            // Captured here, so that both ConfigureProxyServer and the proxy editor's test can
            // fall back to these values after WebRequest.DefaultWebProxy has been replaced.
            SystemInfo.DefaultWebProxyCredentials = CredentialCache.DefaultCredentials;

            ShowEditorCommand = new GenericCommand(ShowEditorWindow);
        }

        /// <summary>
        /// Metoda pro načtení konfiguračního souboru
        /// </summary>
        public void Load()
        {
            MapoMatConfig.Model = new MapoMatConfigLoader().Load();
            Mode = MapoMatConfig.Model.Mode;

            //  Registrace zachytávání změn
            MapoMatConfig.Model.Mode.PropertyChanged += Mode_PropertyChanged;
        }

        /// <summary>
        /// Other property changes on the Mode object are ignored; only ExtendedMode raises
        /// ExtendedModeChanged, with this manager as the sender.
        /// </summary>
        private void Mode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Model.ModeModel.ExtendedMode))
            {
                ExtendedModeChanged?.Invoke(this, new EventArgs());                
            }
        }

        /// <summary>
        /// Metoda pro uložení konfiguračního souboru
        /// Návratová hodnota indikuje zda bylo uložení úspěšné (true) nebo zda selhalo (false)
        /// </summary>
        public bool Save()
        {
            // Stamps the current format version, so the loader takes the direct path next time
            // instead of the old-format conversion.
            MapoMatConfig.Model.Version = MapoMatConfig.AppVersion;

            //  Serializace
            String lJson = JsonConvert.SerializeObject(MapoMatConfig.Model, Formatting.Indented);
            
            //  Odeslání na disk
            try
            {
                File.WriteAllText(Path.Combine(MapoMatConfig.ConfigFolder, MapoMatConfig.AppConfigFile), lJson);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }

            #region Zpracování WSC
            // Credentials are written only while the editor exists, which is the OK path. The
            // password is stored only when the remember box is ticked; otherwise an empty password
            // is written over any earlier one.
            if(_MapoMatConfigEditor != null)
            {
                SaveProxyCredentials();
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Kept apart from Save, so that saving with no editor open never touches the editor's WPF
        /// password box.
        /// </summary>
        private void SaveProxyCredentials()
        {
            Editor.ProxyServerEditor lEditor = _MapoMatConfigEditor.ProxyServerEditor;
            Security.ProxyServerCredentialManager.TrySaveConfig(
                cRemPw: lEditor.RemPw,
                cPw: lEditor.RemPw ? lEditor.PwBox.Password : String.Empty);
        }

        #region Zobrazení window s editory

        private Window _EditorWindow;
        private MapoMatConfigEditor _MapoMatConfigEditor;

        /// <summary>
        /// Builds a fresh editor each time, bound to the live shared model, so edits change that
        /// model at once. ShowDialog blocks until the window closes, and only the OK path writes
        /// the edits to disk.
        /// </summary>
        private void ShowEditorWindow()
        {
            // The null check stops a second invocation from opening another window while one is
            // open.
            if (_EditorWindow == null)
            {
                //  Viewmodely
                _MapoMatConfigEditor = new MapoMatConfigEditor(MapoMatConfig.Model,
                                                               OKCallback);

                //  Window s editorem
                _EditorWindow = new MapoMatConfigWindow();
                _EditorWindow.ShowInTaskbar = false;
                _EditorWindow.Owner = Application.Current.MainWindow;
                _EditorWindow.Icon = Application.Current.MainWindow.Icon;
                _EditorWindow.DataContext = _MapoMatConfigEditor;
                // Any way of closing the window clears both fields, so the next command builds new
                // view models and reloads the stored password.
                _EditorWindow.Closed += (s, e) =>
                {
                    CloseEditorWindow();
                };
                _EditorWindow.ShowDialog();
            }
        }

        private void CloseEditorWindow()
        {
            if(_EditorWindow != null)
            {
                _EditorWindow.Close();
            }
            _EditorWindow = null;
            _MapoMatConfigEditor = null;
        }

        /// <summary>
        /// Order matters here. Save writes the credentials file first, and ConfigureProxyServer
        /// reads the password back from that file, so swapping the two calls would apply the
        /// previous password.
        /// </summary>
        private void OKCallback()
        {
            if(Save())
            {
                //  Pokus o aplikaci proxy serveru
                ConfigureProxyServer();
                ConfigureSSL();

                //  Zavření okna
                CloseEditorWindow();
            }
        }
        
        #endregion
        #region Proxy server a jeho konfigurace

        /// <summary>
        /// Metoda aplikuje nastavení proxy serveru
        /// </summary>
        public void ConfigureProxyServer()
        {
            Model.ProxyServerModel lConfig = MapoMatConfig.Model.ProxyServer;

            //  PROXY
            if (lConfig.UseProxy)
            {
                // The true argument makes the proxy bypass local addresses.
                WebRequest.DefaultWebProxy = new WebProxy(lConfig.Url, true);
            }
            else
            {
                //  Použiji systémové nastavení
                WebRequest.DefaultWebProxy = SystemInfo.DefaultWebProxy;
            }

            //  Login/Pw
            if (lConfig.UseExtraCredentials)
            {
                #region WSC
                String lPw;
                Boolean lRemPw;
                // The password comes from the encrypted file, not from the editor. When the
                // remember flag was off, it was saved as empty, which gives a credential with the
                // login and an empty password.
                Security.ProxyServerCredentialManager.TryLoadConfig(out lPw, out lRemPw);
                #endregion
                
                //  Platí nastavení proxy serveru + jméno a heslo
                WebRequest.DefaultWebProxy.Credentials = new NetworkCredential(lConfig.Login, lPw);
            }
            else
            {
                //  Platí výchozí přihlášení
                WebRequest.DefaultWebProxy.Credentials = SystemInfo.DefaultWebProxyCredentials;
            }
        }

        public void ConfigureSSL()
        {
            // Accepts a server certificate only when there are no policy errors, restricts
            // connections to TLS 1.2 and sends Expect: 100-continue. All three are process-wide
            // ServicePointManager settings.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, sslPolicyErrors) => { return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None; };
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            System.Net.ServicePointManager.Expect100Continue = true;
        }

        #endregion
    }

    /// <summary>
    /// Interní třída pro shromažďování informací o systému
    /// </summary>
    static class SystemInfo
    {
        /// <summary>
        /// Systémové nastavení WebProxy serveru
        /// </summary>
        public static IWebProxy DefaultWebProxy { get; set; }

        /// <summary>
        /// Systémová přihlašovací údaje pro použití v připojení
        /// </summary>
        public static ICredentials DefaultWebProxyCredentials { get; set; }
    }
}
