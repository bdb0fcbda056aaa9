/*
 * Loads the application settings from an indented JSON file in a per-application folder under the
 * user's Personal folder and saves the whole object again after every property change. The
 * constructor keeps the data context, builds the command and then loads the settings. Loading
 * subscribes to the settings object's PropertyChanged event, so each change is written to disk at
 * once, and an ExtendedMode change also makes the data context resolve its default projects.
 */
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.IO;

namespace ApplicationBase.Settings
{
    /// <summary>
    /// Trida pro definici nastaveni aplikace a nahrazni jeho data z konfiguracniho souboru
    /// </summary>
    public class SettingsManager : ViewModelBase
    {
        /// <summary>
        /// Held only so that an ExtendedMode change can reach the data context's project
        /// resolution.
        /// </summary>
        CustomDataContext _CustomDataContext;


        private SettingsDef _SettingsDef;
        /// <summary>
        /// Nastaveni aplikace
        /// </summary>
        public SettingsDef SettingsDef
        {
            get
            {
                return _SettingsDef;
            }
            set
            {
                if (!object.Equals(value, _SettingsDef))
                {
                    _SettingsDef = value;
                    NotifyPropertyChanged(() => this.SettingsDef);
                }
            }
        }

        private bool _SettingsPanelVisible;
        /// <summary>
        /// Viditelnost panelu nastaveni
        /// </summary>
        public bool SettingsPanelVisible
        {
            get
            {
                return _SettingsPanelVisible;
            }
            set
            {
                if (!object.Equals(value, _SettingsPanelVisible))
                {
                    _SettingsPanelVisible = value;
                    NotifyPropertyChanged(() => this.SettingsPanelVisible);
                }
            }
        }



        public System.Windows.Input.ICommand SettingsManagerDefaultCommand { get; set; }
        private void SettingsManagerDefault(object cParam)
        {
            // The parameter's string form selects the action; strings other than the two cases do
            // nothing.
            switch (cParam.ToString())
            {
                case "ShowPanel":
                    ShowPanel();
                    break;

                case "AssociateWgp":
                    AssociateWgp();
                    break;
            }
        }

        private bool SettingsManagerDefaultCanExecute(object cParam)
        {
            return true;
        }

        public SettingsManager(CustomDataContext cCustomDataContext)
        {
            _CustomDataContext = cCustomDataContext;
            SettingsManagerDefaultCommand = new GeneralCommand(SettingsManagerDefault, SettingsManagerDefaultCanExecute);
            // Runs last so that the settings are loaded once the command and the context are set.
            LoadSettings();
        }

        private void AssociateWgp()
        {
        }

        private void NotifyExtendedModeChanged()
        {
            _CustomDataContext.ResolveDefaultProjects();
        }

        private void ShowPanel()
        {
            // Each call flips the current value, so the same command both opens and closes the
            // panel.
            SettingsPanelVisible = !SettingsPanelVisible;
        }

        private void LoadSettings()
        {
            string sFileName = GetSettingsFileName();
            // When no file exists, the defaults are used, and no file is written until the first
            // property change.
            if (File.Exists(sFileName))
            {
                SettingsDef = JsonConvert.DeserializeObject<SettingsDef>(File.ReadAllText(sFileName));
            }
            else
            {
                SettingsDef = new SettingsDef();
            }
            // Only the instance assigned here is subscribed; an object set later through
            // SettingsDef is not watched or saved.
            SettingsDef.PropertyChanged += SettingsDef_PropertyChanged;
        }

        private void SettingsDef_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs before the ExtendedMode check, so the file already holds the new mode when
            // projects are resolved.
            SaveSettings();
            if (e.PropertyName == "ExtendedMode")
            {
                NotifyExtendedModeChanged();
            }
        }

        private void SaveSettings()
        {
            File.WriteAllText(GetSettingsFileName(), JsonConvert.SerializeObject(SettingsDef, Formatting.Indented));
        }

        private string GetSettingsFileName()
        {
            return Path.Combine(GetConfigFolder(), "AppSettings.cfg");
        }

        public static string GetConfigFolder()
        {
            string sAppName = System.Configuration.ConfigurationManager.AppSettings["AppName"];
            // With AppName set to Demo, this gives a Demo folder inside the Personal folder, for
            // example Documents\Demo on Windows.
            return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), sAppName);
        }
    }
}
