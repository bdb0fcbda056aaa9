/*
 * Root of the saved settings file, holding the format version and the mode and proxy sections,
 * which are serialized as nested objects.
 */
using System;

namespace Solvelin.MapoMat.Config.Model
{
    /// <summary>
    /// Konfigurační model uložené konfigurace
    /// </summary>
    public class MapoMatConfigModel : WPFTools.ViewModelBase
    {
        /// <summary>
        /// Zero when the file has no version, which the loader reads as the old flat format; Save
        /// sets it to MapoMatConfig.AppVersion before writing.
        /// </summary>
        public int Version { get; set; }

        private ModeModel _Mode = null;
        public ModeModel Mode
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

        private ProxyServerModel _ProxyServer;
        public ProxyServerModel ProxyServer
        {
            get
            {
                return _ProxyServer;
            }
            set
            {
                if (!Object.Equals(value, _ProxyServer))
                {
                    _ProxyServer = value;
                    NotifyPropertyChanged(() => ProxyServer);
                }
            }
        }
    }
}
