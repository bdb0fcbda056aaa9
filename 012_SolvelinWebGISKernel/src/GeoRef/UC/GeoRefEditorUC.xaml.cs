using System.Windows.Controls;

namespace Solvelin.WebGIS.Kernel.GeoRef.UC
{
    /// <summary>
    /// Georeferencování obrázku třemi dvojicemi bodů; DataContext je GeoRefEditor.
    /// </summary>
    public partial class GeoRefEditorUC : UserControl
    {
        public GeoRefEditorUC()
        {
            InitializeComponent();
        }
    }
}
