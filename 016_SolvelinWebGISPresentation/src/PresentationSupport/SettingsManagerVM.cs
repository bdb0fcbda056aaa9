/*
 * Exposes the screen resolution held in Support.ScreenInfo for binding. Setting it writes through
 * to that shared value and raises a change notification.
 */
using Solvelin.WPFTools;

namespace Solvelin.WebGIS.Presentation.PresentationSupport {
    public class SettingsManagerVM : ViewModelBase {
        public int ScreenResolution {
            get { return Support.ScreenInfo.ScreenResolution; }
            set { 
                Support.ScreenInfo.ScreenResolution = value; 
                    NotifyPropertyChanged("ScreenResolution");
            }
        }
    }
}
