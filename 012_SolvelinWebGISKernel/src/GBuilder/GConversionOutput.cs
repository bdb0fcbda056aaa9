/*
 * Holds one conversion result for display: output text and its description, both set through the
 * constructor, plus a wrap-text flag that notifies bindings when it changes.
 */
using Solvelin.WPFTools;

namespace Solvelin.WebGIS.Kernel.GBuilder
{
    public class GConversionOutput : ViewModelBase
    {

        private bool _WrapText;
        public bool WrapText
        {
            set { _WrapText = value; NotifyPropertyChanged("WrapText"); }
            get { return _WrapText; }
        }

        public string Description { get; set; }
        public string Output { get; set; }

        public GConversionOutput(string Output, string Description)
        {
            this.Output = Output;
            this.Description = Description;
        }
    }
}
