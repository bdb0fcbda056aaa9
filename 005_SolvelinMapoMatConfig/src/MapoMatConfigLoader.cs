/*
 * Turns the settings file in the config folder into a configuration model. A missing file yields
 * defaults. Otherwise only the Version field is read first: version 0 sends the text through the
 * conversion from the old flat format, and any other version is deserialized directly.
 */
using Newtonsoft.Json;
using System;
using System.IO;

namespace Solvelin.MapoMat.Config
{
    internal class MapoMatConfigLoader
    {
        public Model.MapoMatConfigModel Load()
        {
            String lPath = Path.Combine(MapoMatConfig.ConfigFolder, MapoMatConfig.AppConfigFile);
            if (!File.Exists(lPath))
            {
                return CreateEmpty();
            }
            else
            {
                String lContent = File.ReadAllText(lPath);

                //  Verze
                var lBase = new { Version = 0 };
                lBase = JsonConvert.DeserializeAnonymousType(lContent, lBase);
                // A file with no Version property reads as 0 here, so a file holding only
                // ExtendedMode: true takes the conversion path.
                if (lBase.Version == 0)
                {
                    //  Konverze V1 na V2
                    return ConvertV1(lContent);
                }

                //  Regular content loading
                Model.MapoMatConfigModel lModel = JsonConvert.DeserializeObject<Model.MapoMatConfigModel>(lContent);
                // Files saved without a proxy section get default proxy settings, so later code
                // can read them.
                if (lModel.ProxyServer == null)
                {
                    //  Temporary 
                    lModel.ProxyServer = new Model.ProxyServerModel();
                }
                return lModel;
            }
        }

        /// <summary>
        /// Only ExtendedMode carries over from the old format, and the proxy settings start at
        /// their defaults.
        /// </summary>
        private Model.MapoMatConfigModel ConvertV1(string cSrc)
        {
            Model.V1.MapoMatConfigModel lV1 = JsonConvert.DeserializeObject<Model.V1.MapoMatConfigModel>(cSrc);
            return new Model.MapoMatConfigModel()
            {
                Mode = new Model.ModeModel()
                {
                    ExtendedMode = lV1.ExtendedMode,
                },
                ProxyServer = new Model.ProxyServerModel()
            };
        }

        private Model.MapoMatConfigModel CreateEmpty()
        {
            return new Model.MapoMatConfigModel()
            {
                Mode = new Model.ModeModel(),
                ProxyServer = new Model.ProxyServerModel()
            };
        }
    }
}
