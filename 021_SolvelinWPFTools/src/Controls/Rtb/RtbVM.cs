/*
 * Holds the control's error message and whether it is shown; both properties raise change
 * notification on every set, even when the value is unchanged.
 */
namespace Solvelin.WPFTools.Controls.Rtb
{
    public class RtbVM : ViewModelBase
    {
        private string _ErrMessage;
        private bool _ErrMessageVisibility;

        public string ErrMessage
        {
            get
            {
                return _ErrMessage;
            }
            set
            {
                this._ErrMessage = value;
                this.NotifyPropertyChanged("ErrMessage");
            }

        }

        public bool ErrMessageVisibility
        {
            get
            {
                return _ErrMessageVisibility;
            }
            set
            {
                this._ErrMessageVisibility = value;
                this.NotifyPropertyChanged("ErrMessageVisibility");
            }

        }

        internal void UpdateErrMessageVisibility(bool Focus)
        {
            // Shown only while the box has focus and the message is not blank.
            this.ErrMessageVisibility = Focus && !string.IsNullOrWhiteSpace(this.ErrMessage);
        }
    }
}
