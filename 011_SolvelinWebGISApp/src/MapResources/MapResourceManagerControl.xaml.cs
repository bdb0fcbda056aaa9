using System.Windows;
using System.Windows.Controls;
using Solvelin.WebGIS.Kernel.MapResources;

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

        // The group's choice goes through the manager, which keeps its current group.
        private void Group_Click(object sender, RoutedEventArgs e)
        {
            ((MapResourceManager)DataContext).SelectGroup((MapResourceGroup)((FrameworkElement)sender).DataContext, false);
        }
    }
}
