/*
 * View model for a dialog that collects proxy login details. The constructor asks the system proxy
 * which server handles the test address, then shows it in the subtitle. It also wires up the
 * commands and builds a PasswordBox in code. InitializeWithTest sends a probe request to the test
 * address and shows the dialog only when the proxy answers 407. Otherwise it goes straight on to
 * the callback. Entering details stores them on the default proxy, probes again, and either runs
 * the callback or sets an error message.
 */
using ApplicationBase.UC;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;
using System;
using System.Net;
using System.Net.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ApplicationBase.VM
{
    public class WebProxyManager : ViewModelBase
    {
        public string ProxyTestAddress { get; private set; }

        public string Title { get; private set; }

        public string SubTitle { get; private set; }

        string _Login;
        public string Login
        {
            get { return _Login; }
            set
            {
                // Object.Equals copes with null on either side, and PropertyChanged is raised only
                // when the value really changes.
                if (!Object.Equals(value, _Login))
                {
                    _Login = value;
                    NotifyPropertyChanged(() => Login);
                }
            }
        }

        string _Message;
        public string Message
        {
            get { return _Message; }
            set
            {
                if (!Object.Equals(value, _Message))
                {
                    _Message = value;
                    NotifyPropertyChanged(() => Message);
                }
            }
        }

        /// <summary>
        /// Built in code and exposed to the view, so the password is read straight from the control
        /// rather than through a binding.
        /// </summary>
        public PasswordBox PasswordBox { get; set; }

        /// <summary>
        /// Runs whenever the flow is complete, whether the details were accepted, skipped, or not
        /// needed.
        /// </summary>
        private Action Callback { get; set; }

        // WebProxyManagerDefault
        #region WebProxyManagerDefault

        /// <summary>
        /// Podkladový VM command WebProxyManagerDefaultCommand.
        /// </summary>
        public ICommand WebProxyManagerDefaultCommand { get; set; }

        private void WebProxyManagerDefault(object cParam) // CommandExecute()
        {
            // A null parameter throws here. "Skip" runs the callback without touching credentials,
            // and any other value does nothing.
            switch (cParam.ToString())
            {
                case "OK":
                    CheckAndComplete();
                    break;
                case "Skip":
                    Complete();
                    break;
                default:
                    break;
            }
        }

        private bool WebProxyManagerDefaultCanExecute(object cParam) // CommandCanExecute()
        {
            return true;
        }
        #endregion WebProxyManagerDefault

        // WebProxyManagerKeyEnter
        #region WebProxyManagerKeyEnter

        /// <summary>
        /// Podkladový VM command WebProxyManagerKeyEnterCommand.
        /// </summary>
        public ICommand WebProxyManagerKeyEnterCommand { get; set; }

        private void WebProxyManagerKeyEnter(object cParam) // CommandExecute()
        {
            CheckAndComplete();
        }

        private bool WebProxyManagerKeyEnterCanExecute(object cParam) // CommandCanExecute()
        {
            return true;
        }
        #endregion WebProxyManagerKeyEnter

        public WebProxyManager(string cTitle, string cProxyTestAddress, Action cCallback)
        {
            Callback = cCallback;
            ProxyTestAddress = cProxyTestAddress;
            WebProxyManagerDefaultCommand = new GeneralCommand(WebProxyManagerDefault, WebProxyManagerDefaultCanExecute);
            WebProxyManagerKeyEnterCommand = new GeneralCommand(WebProxyManagerKeyEnter, WebProxyManagerKeyEnterCanExecute);
            PasswordBox = new PasswordBox() { VerticalContentAlignment = VerticalAlignment.Center };
            // Enter in the password field runs the same check as the OK button.
            PasswordBox.KeyUp += (s, e) =>
            {
                if (e.Key == Key.Return)
                {
                    CheckAndComplete();
                }
            };

            // When the address bypasses the proxy, GetProxy returns the address itself, so the
            // subtitle then shows the test address.
            var lProxy = WebRequest.GetSystemWebProxy();
            var lProxyUri = lProxy.GetProxy(new Uri(ProxyTestAddress));

            Title = cTitle;
            SubTitle = String.Format("Proxy server {0} vyžaduje ověření:", lProxyUri?.AbsoluteUri);
        }

        public void Initialize()
        {
            // These settings apply to the whole process and every later request. A certificate is
            // accepted only when there are no SSL policy errors, and only TLS 1.2 is offered.
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            Complete();
        }

        public void InitializeWithTest()
        {
            // The view replaces the main window's content. The callback then runs later, from OK,
            // Enter or Skip.
            if(!CheckProxyCredentials())
            {
                Application.Current.MainWindow.Content = new WebProxyManagerUC() { DataContext = this };
                return;
            }
            Complete();
        }

        private void CheckAndComplete()
        {
            // The credentials go on the shared default proxy, so the new request in
            // CheckProxyCredentials picks them up. They stay set even when the check fails.
            WebRequest.DefaultWebProxy.Credentials = new NetworkCredential(Login, PasswordBox.Password);
            if(CheckProxyCredentials())
            {
                Complete();
                return;
            }
            Message = "Chybně zadaný login nebo heslo.";
        }

        private void Complete()
        {
            // With no callback, completing does nothing.
            if (Callback != null)
            {
                Callback.Invoke();
            }
        }

        private bool CheckProxyCredentials()
        {
            // Request do Projectu pojède přes proxu:
            WebRequest request = WebRequest.Create(new Uri(ProxyTestAddress));
            // Generické credentials z cache jen tam, kde proxy žádné nemá (login z nastavení či z dialogu zůstává):
            IWebProxy proxy = request.Proxy;
            // Proxy credentials already set, from the dialog or elsewhere, are kept, and only a
            // proxy without any gets the cached defaults.
            if (proxy.Credentials == null)
                proxy.Credentials = CredentialCache.DefaultNetworkCredentials;

            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // Any status other than 407 counts as passing.
                    return response.StatusCode != HttpStatusCode.ProxyAuthenticationRequired;
                }
            }
            catch(WebException x)
            {
                var lResponse = x.Response as HttpWebResponse;
                // A failure with no HTTP response, such as a timeout or a name lookup error, also
                // counts as passing, so only a 407 reply makes the check fail.
                return lResponse == null || lResponse.StatusCode != HttpStatusCode.ProxyAuthenticationRequired;
            }
        }
    }
}
