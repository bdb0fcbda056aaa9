/*
 * View model behind the proxy part of the settings window. It edits the shared proxy model
 * directly. The password and remember flag live only here until the manager's save writes them to
 * the encrypted credentials file, and Initialize fills them from that file. The test command
 * checks the inputs, then downloads the test address through a proxy built from the current
 * unsaved values and reports the outcome in a message box.
 */
using Solvelin.WPFTools.Commands;
using System;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Solvelin.MapoMat.Config.Editor
{
    /// <summary>
    /// Třída definující ovládací kontroly nad modelem ProxyServerModel
    /// </summary>
    public class ProxyServerEditor : WPFTools.ViewModelBase
    {
        public Model.ProxyServerModel Model { get; private set; }

        /// <summary>
        /// Held as a control instance, so the code can read and set Password directly; the
        /// manager's save reads it through this property.
        /// </summary>
        private PasswordBox _PwBox = new PasswordBox() {
            VerticalContentAlignment = VerticalAlignment.Center,
        };
        public PasswordBox PwBox
        {
            get { return _PwBox; }
            private set
            {
                if(_PwBox != value)
                {
                    _PwBox = value;
                    NotifyPropertyChanged(() => PwBox);
                }
            }
        }

        private Boolean _RemPw = false;
        public Boolean RemPw
        {
            get
            {
                return _RemPw;
            }
            set
            {
                if (!Object.Equals(_RemPw, value))
                {
                    _RemPw = value;
                    NotifyPropertyChanged(() => RemPw);
                }
            }
        }

        /// <summary>
        /// True while a connection test runs; the continuation clears it when the task finishes.
        /// </summary>
        private Boolean _IsBusy = false;
        public Boolean IsBusy
        {
            get
            {
                return _IsBusy;
            }
            set
            {
               if(!Object.Equals(_IsBusy, value))
               {
                   _IsBusy = value;
                   NotifyPropertyChanged(() => IsBusy);
               }
            }
        }

        public GenericCommand TryLoginCommand { get; set; }

        /// <summary>
        /// Caption for every message box this editor shows.
        /// </summary>
        private String _Caption = "Připojení k proxy serveru";

        public ProxyServerEditor(Model.ProxyServerModel cModel)
        {
            this.Model = cModel;
            TryLoginCommand = new GenericCommand(TryLogin);
        }

        /// <summary>
        /// Metoda provede inicializaci
        /// </summary>
        public void Initialize()
        {
            #region WSC
            String lPw;
            Boolean lRemPw;
            Security.ProxyServerCredentialManager.TryLoadConfig(out lPw, out lRemPw);
            #endregion
            // Shows the stored password, which is empty when remembering was off or nothing was
            // saved.
            PwBox.Password = lPw;
            RemPw = lRemPw;
        }

        /// <summary>
        /// Validation order: a blank test address stops the test first; then, only when extra
        /// credentials are on, a blank login or password stops it. In either case nothing is sent.
        /// </summary>
        void TryLogin()
        {
            //  Vyplněnou testovací adresu
            if(String.IsNullOrWhiteSpace(Model.CheckUrl))
            {
                WPFTools.MsgBox.ShowOK("Není vyplněna testovací adresa.", _Caption);
                return;
            }
            
            //  Vyplněné přihlašovací informace
            if(Model.UseExtraCredentials)
            {
                if(String.IsNullOrWhiteSpace(Model.Login) || String.IsNullOrWhiteSpace(PwBox.Password))
                {
                    WPFTools.MsgBox.ShowOK("Není správně vyplněno jméno a heslo.", _Caption);
                    return;
                }
            }

            IsBusy = true;

            //  Asynchronní
            var lTask = TryLoginAsync();

            // Runs when the test task completes in any state and clears the busy flag.
            lTask.ContinueWith((t) =>
            {
                IsBusy = false;
                lTask.Dispose();
            });
            lTask.ContinueWith((t) =>
            {
                IsBusy = false;
                lTask.Dispose();
            }, System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted);            
        }

        async Task<Boolean> TryLoginAsync()
        {
            // Follows ConfigureProxyServer's rules but uses the unsaved model values and the typed
            // password, so settings can be tested before OK is pressed.
            using (System.Net.WebClient lClient = new System.Net.WebClient())
            {
                //  PROXY
                if (Model.UseProxy)
                {
                    // The true argument bypasses the proxy for local addresses.
                    try
                    {
                        lClient.Proxy = new System.Net.WebProxy(Model.Url, true);
                    }
                    catch (Exception lEx)
                    {
                        WPFTools.MsgBox.ShowOK(lEx.Message, _Caption);
                        return false;
                    }
                }
                else
                {
                    //  Použiji systémové nastavení
                    lClient.Proxy = SystemInfo.DefaultWebProxy;
                }

                //  Login/Pw
                if (Model.UseExtraCredentials)
                {
                    //  Platí nastavení proxy serveru + jméno a heslo
                    lClient.Proxy.Credentials = new NetworkCredential(Model.Login, PwBox.Password);
                }
                else
                {
                    //  Platí výchozí přihlášení
                    lClient.Proxy.Credentials = SystemInfo.DefaultWebProxyCredentials;
                }

                try
                {
                    // An invalid test address also throws inside this try, so its message is shown
                    // like any connection error.
                    await lClient.DownloadStringTaskAsync(new Uri(Model.CheckUrl));
                    WPFTools.MsgBox.ShowOK("Připojeno.", _Caption);
                    return true;
                }
                catch (Exception lEx)
                {
                    WPFTools.MsgBox.ShowOK(lEx.Message, _Caption);
                    return false;
                }
            }
        }
    }
}
