using System.Windows.Controls;

namespace Solvelin.WebGIS.Kernel.OmniShapeManagement
{
    /// <summary>
    /// Stav editoru OmniShape; DataContext je OmniShapeEditorM.
    /// </summary>
    public partial class OmniShapeEditorUC : UserControl
    {
        public OmniShapeEditorUC()
        {
            InitializeComponent();
        }
    }
}
