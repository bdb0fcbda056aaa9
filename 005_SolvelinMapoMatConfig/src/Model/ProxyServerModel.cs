/*
 * Bindable proxy settings: whether to use an explicit proxy and its address, whether to send a
 * separate login, and the address used by the connection test. Each setter raises change
 * notification only when the value differs, so bindings get no redundant events. The password is
 * not kept here; it lives in the encrypted credentials file.
 */
using System;

namespace Solvelin.MapoMat.Config.Model
{
    /// <summary>
    /// Model pro konfiguraci proxy serveru
    /// </summary>
    public class ProxyServerModel : WPFTools.ViewModelBase
    {
        /// <summary>
        /// When false, both the applied settings and the connection test fall back to the system
        /// proxy captured at startup.
        /// </summary>
        private Boolean _UseProxy = false;
        public Boolean UseProxy
        {
            get
            {
                return _UseProxy;
            }
            set
            {
                if (!Object.Equals(value, _UseProxy))
                {
                    _UseProxy = value;
                    NotifyPropertyChanged(() => UseProxy);
                }
            }
        }

        private String _Url;
        public String Url
        {
            get
            {
                return _Url;
            }
            set
            {
                if (!Object.Equals(value, _Url))
                {
                    _Url = value;
                    NotifyPropertyChanged(() => Url);
                }
            }
        }

        /// <summary>
        /// When false, the default system credentials are used; when true, Login is paired with the
        /// stored or typed password.
        /// </summary>
        private Boolean _UseExtraCredentials = false;
        public Boolean UseExtraCredentials
        {
            get
            {
                return _UseExtraCredentials;
            }
            set
            {
                if (!Object.Equals(value, _UseExtraCredentials))
                {
                    _UseExtraCredentials = value;
                    NotifyPropertyChanged(() => UseExtraCredentials);
                }
            }
        }

        private String _Login;
        public String Login
        {
            get
            {
                return _Login;
            }
            set
            {
                if (!Object.Equals(value, _Login))
                {
                    _Login = value;
                    NotifyPropertyChanged(() => Login);
                }
            }
        }

        /// <summary>
        /// Only the connection test uses this address, and it must be non-blank for the test to
        /// run.
        /// </summary>
        private String _CheckUrl;
        public String CheckUrl
        {
            get
            {
                return _CheckUrl;
            }
            set
            {
                if (!Object.Equals(value, _CheckUrl))
                {
                    _CheckUrl = value;
                    NotifyPropertyChanged(() => CheckUrl);
                }
            }
        }
    }
}
