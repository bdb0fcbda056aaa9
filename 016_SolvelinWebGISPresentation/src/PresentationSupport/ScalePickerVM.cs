/*
 * Lets the user choose how the scale is set: automatically, kept from the map, or typed in.
 * Selecting a mode enables the UserScale input only for the user-specified mode. For the other
 * modes it raises ScaleChanged at once. In user mode the event waits until Return is pressed,
 * which arrives through CustomScaleKeyUpCommand.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Solvelin.WebGIS.Presentation.PresentationSupport {
    public class ScalePickerVM : WPFTools.ViewModelBase{
        public event EventHandler ScaleChanged;

        private ScaleInfo _CurrentScaleInfo;
        public ScaleInfo CurrentScaleInfo {
            get { return _CurrentScaleInfo; }
            set {
                _CurrentScaleInfo = value;
                // CheckUserScaleMode runs before the notifications so UserScaleEnabled is current
                // when listeners react. It reads the new value's ScaleMode, so the value must not
                // be null.
                CheckUserScaleMode();
                NotifyPropertyChanged("CurrentScaleInfo");
                NotifyChange(false);
            }
        }

        private ObservableCollection<ScaleInfo> _ScaleInfos;
        public ObservableCollection<ScaleInfo> ScaleInfos {
            get { return _ScaleInfos; }
            set {
                _ScaleInfos = value;
            }
        }

        private double _UserScale = 10000.0;
        public double UserScale {
            get { return _UserScale; }
            set {
                _UserScale = value;
                NotifyPropertyChanged("UserScale");
            }
        }

        private bool _UserScaleEnabled;
        public bool UserScaleEnabled {
            get { return _UserScaleEnabled; }
            set {
                _UserScaleEnabled = value;
                NotifyPropertyChanged("UserScaleEnabled");
            }
        }

        public WPFTools.Commands.RelayCommand<KeyEventArgs> CustomScaleKeyUpCommand { get; set; }

        /// <summary>
        /// Only Return raises ScaleChanged, and it is forced so it fires even in user-specified
        /// mode. Other keys leave the typed value pending.
        /// </summary>
        private void CustomScaleKeyUp(KeyEventArgs Param) {
            if(Param.Key == Key.Return)
                NotifyChange(true);
        }

        private bool CustomScaleKeyUpCanExecute(object Param) {
            return true;
        }

        public ScalePickerVM() {
            CustomScaleKeyUpCommand = new WPFTools.Commands.RelayCommand<KeyEventArgs>(new Action<KeyEventArgs>(CustomScaleKeyUp), new Func<KeyEventArgs, bool>(CustomScaleKeyUpCanExecute));

            ScaleInfos = new ObservableCollection<ScaleInfo>();
            ScaleInfos.Add(new ScaleInfo("automaticky", ScaleMode.Automatic));
            ScaleInfos.Add(new ScaleInfo("dle mapy", ScaleMode.PreserveMapScale));
            ScaleInfos.Add(new ScaleInfo("vlastní", ScaleMode.UserSpecified));

            // Selecting the first entry starts in automatic mode. This already calls NotifyChange,
            // but no handler can be attached before construction ends.
            CurrentScaleInfo = ScaleInfos[0];
        }

        public void SetScaleInfo(ScaleMode Mode) {
            CurrentScaleInfo = ScaleInfos.FirstOrDefault(x => x.ScaleMode == Mode);
        }

        private void CheckUserScaleMode() {
            UserScaleEnabled = CurrentScaleInfo.ScaleMode == ScaleMode.UserSpecified;
        }

        private void NotifyChange( bool Force) {
            // Force bypasses the suppression for UserSpecified, so switching into that mode alone
            // does not fire the event.
            if (CurrentScaleInfo.ScaleMode != ScaleMode.UserSpecified || Force) {
                if (ScaleChanged != null) ScaleChanged(this, new EventArgs());
            }
        }
    }
}
