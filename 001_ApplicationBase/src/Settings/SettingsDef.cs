using System;
using System.Linq.Expressions;

namespace ApplicationBase.Settings
{
    /// <summary>
    /// Definice parametru, kteru definuji nastaveni aplikace
    /// </summary>
    public class SettingsDef : Solvelin.WPFTools.ViewModelBase
    {
        private bool _ExtendedMode;
        /// <summary>
        /// Nastaveni aplikace pro odborny rezim
        /// </summary>
        public bool ExtendedMode
        {
            get
            {
                return _ExtendedMode;
            }
            set
            {
                if (!object.Equals(value, _ExtendedMode))
                {
                    _ExtendedMode = value;
                    NotifyPropertyChanged(() => this.ExtendedMode);
                }
            }
        }

        public SettingsDef()
        {

        }
    }
}
