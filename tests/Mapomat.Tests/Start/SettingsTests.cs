/*
 * Saves and loads the application settings in a temporary folder. xUnit builds a new class
 * instance for each test. Each instance creates a fresh folder and points the static config folder
 * at it, and Dispose restores the old folder and deletes the new one. The tests cover a
 * save-and-load round trip, a save into a folder that does not exist, and loading a file in the
 * older flat layout.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Solvelin.MapoMat.Config;
using Xunit;

namespace Mapomat.Tests.Start
{
    public class SettingsTests : IDisposable
    {
        private readonly string _Folder = Path.Combine(Path.GetTempPath(), "mapomat-settings-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Kept so Dispose can put the static setting back for other test classes.
        /// </summary>
        private readonly string _OldFolder = MapoMatConfig.ConfigFolder;

        public SettingsTests()
        {
            Directory.CreateDirectory(_Folder);
            MapoMatConfig.ConfigFolder = _Folder;
        }

        public void Dispose()
        {
            MapoMatConfig.ConfigFolder = _OldFolder;
            Directory.Delete(_Folder, true);
        }

        private string SettingsFile { get { return Path.Combine(_Folder, MapoMatConfig.AppConfigFile); } }

        [Fact]
        public void SaveThenLoad_KeepsModeAndProxyAndStampsTheVersion()
        {
            var manager = new MapoMatConfigManager();
            manager.Load();
            Assert.False(manager.Mode.ExtendedMode);
            MapoMatConfig.Model.ProxyServer.UseProxy = true;
            MapoMatConfig.Model.ProxyServer.Url = "http://127.0.0.1:3128";
            MapoMatConfig.Model.ProxyServer.Login = "novak";
            // a fresh mode object: the loaded one has the manager listening, and raising goes through WPF's dispatcher
            MapoMatConfig.Model.Mode = new Solvelin.MapoMat.Config.Model.ModeModel() { ExtendedMode = true };

            Assert.True(manager.Save());

            Assert.Equal(MapoMatConfig.AppVersion, (int)JObject.Parse(File.ReadAllText(SettingsFile))["Version"]);
            // Clearing the static model means the values checked after the second Load came back
            // through the saved file.
            MapoMatConfig.Model = null;
            var again = new MapoMatConfigManager();
            again.Load();
            Assert.True(again.Mode.ExtendedMode);
            Assert.True(MapoMatConfig.Model.ProxyServer.UseProxy);
            Assert.Equal("http://127.0.0.1:3128", MapoMatConfig.Model.ProxyServer.Url);
            Assert.Equal("novak", MapoMatConfig.Model.ProxyServer.Login);
        }

        [Fact]
        public void Save_IntoAMissingFolder_ReturnsFalse()
        {
            var manager = new MapoMatConfigManager();
            manager.Load();
            // Pointing the folder at a path that was never created makes the write fail, which
            // Save reports as false.
            MapoMatConfig.ConfigFolder = Path.Combine(_Folder, "chybi");

            Assert.False(manager.Save());
        }

        [Fact]
        public void Load_ConvertsTheOldFlatFormat()
        {
            // Only the mode flag sits at top level, with no proxy section; loading must still
            // create a proxy setting that is turned off.
            File.WriteAllText(SettingsFile, "{ \"ExtendedMode\": true }");

            var manager = new MapoMatConfigManager();
            manager.Load();

            Assert.True(manager.Mode.ExtendedMode);
            Assert.NotNull(MapoMatConfig.Model.ProxyServer);
            Assert.False(MapoMatConfig.Model.ProxyServer.UseProxy);
        }
    }
}
