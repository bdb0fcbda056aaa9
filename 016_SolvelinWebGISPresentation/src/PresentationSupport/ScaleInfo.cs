/*
 * Pairs a display name with a ScaleMode as one read-only choice for ScalePickerVM, both fixed in
 * the constructor.
 */
namespace Solvelin.WebGIS.Presentation.PresentationSupport {
    public class ScaleInfo : WPFTools.ViewModelBase {
        public string Name { get; private set; }
        public ScaleMode ScaleMode { get;  private set; }

        public ScaleInfo(string gName, ScaleMode gScaleMode) {
            Name = gName;
            ScaleMode = gScaleMode;
        }
    }
}
