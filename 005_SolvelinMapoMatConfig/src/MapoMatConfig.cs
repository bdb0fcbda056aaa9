/*
 * Holds the state the whole module shares: the loaded configuration model, the folder and file
 * names used for storage, and the version number written into every saved settings file.
 */
using Newtonsoft.Json;
using System;
using System.Configuration;

namespace Solvelin.MapoMat.Config
{
    public static class MapoMatConfig
    {
        public const int AppVersion = 1;

        public static Model.MapoMatConfigModel Model;

        /// <summary>
        /// Defaults to the user's Documents folder plus the AppName app setting, and callers can
        /// set it to store the files elsewhere.
        /// </summary>
        private static string _ConfigFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                                                                     ConfigurationManager.AppSettings["AppName"]);
        public static string ConfigFolder
        {
            get { return _ConfigFolder; }
            set { _ConfigFolder = value; }
        }

        public const string AppConfigFile = "AppSettings.cfg";
        public const string ProxyCredentials = "Proxy.wsc";
    }
}
