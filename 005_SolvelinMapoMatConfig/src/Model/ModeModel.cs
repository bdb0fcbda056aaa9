/*
 * Bindable work-mode settings holding the extended-mode switch. The switch raises change
 * notification only when its value actually changes, and the manager listens for it.
 */
using System;

namespace Solvelin.MapoMat.Config.Model
{
    /// <summary>
    /// Model pro konfiguraci režimu aplikace
    /// </summary>
    public class ModeModel : WPFTools.ViewModelBase
    {
        /// <summary>
        /// Off for new configurations.
        /// </summary>
        private Boolean _ExtendedMode = false;
        public Boolean ExtendedMode
        {
            get
            {
                return _ExtendedMode;
            }
            set
            {
                if (!Object.Equals(value, _ExtendedMode))
                {
                    _ExtendedMode = value;
                    NotifyPropertyChanged(() => ExtendedMode);
                }
            }
        }
    }
}
