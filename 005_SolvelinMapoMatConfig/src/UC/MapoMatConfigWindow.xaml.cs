/*
 * Code-behind for the settings window, which only loads its XAML layout.
 */
namespace Solvelin.MapoMat.Config.UC
{
    public partial class MapoMatConfigWindow : System.Windows.Window
    {
        public MapoMatConfigWindow()
        {
            this.InitializeComponent();
        }
    }
}
