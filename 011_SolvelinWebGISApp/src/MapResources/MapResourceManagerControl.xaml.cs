using System.Windows.Controls;

namespace Solvelin.WebGIS.App.MapResources
{
    /// <summary>
    /// The resource catalogue: groups with their resources, the group and resource editors.
    /// </summary>
    public partial class MapResourceManagerControl : UserControl
    {
        public MapResourceManagerControl()
        {
            InitializeComponent();
        }
    }
}
