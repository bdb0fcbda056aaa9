/*
 * Computes the on-screen preview size of a layout as a percentage of its width and height, and
 * raises change notifications so bound views resize. The layout is stored through
 * SetPreviewSize(Layout). Changing PreviewRatio recomputes the size for the stored layout.
 */
using Solvelin.WebGIS.Presentation.Layouts;
using Solvelin.WebGIS.Presentation.Support;
using Solvelin.WPFTools;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Presentation.PresentationSupport {
    public class PreviewManager : ViewModelBase {
        /// <summary>
        /// Percentage of the layout size shown in the preview; it starts at 40.
        /// </summary>
        private int _PreviewRatio = 40;

        public Layout CurrentLayout { get; set; }

        private double _PreviewWidth;
        public double PreviewWidth {
            get { return _PreviewWidth; }
            set {
                _PreviewWidth = value;
                NotifyPropertyChanged("PreviewWidth");
            }
        }

        private double _PreviewHeight;
        public double PreviewHeight {
            get { return _PreviewHeight; }
            set {
                _PreviewHeight = value;
                NotifyPropertyChanged("PreviewHeight");
            }
        }

        public int PreviewRatio {
            get { return _PreviewRatio; }
            set {
                _PreviewRatio = value;
                NotifyPropertyChanged("PreviewRatio");
                SetPreviewSize();
            }
        }

        internal void SetPreviewSize(Layout Layout) {
            CurrentLayout = Layout;
            SetPreviewSize();
        }
        
        private void SetPreviewSize() {
            // Without a layout the sizes keep their last values, so setting PreviewRatio earlier
            // only stores the ratio.
            if (CurrentLayout != null) {
                // Dividing by 100.0 keeps the result fractional: a 210 by 297 layout at ratio 40
                // gives 84 by 118.8.
                PreviewWidth = CurrentLayout.Width * PreviewRatio / 100.0;
                PreviewHeight = CurrentLayout.Height * PreviewRatio / 100.0;
            }
        }
    }
}
