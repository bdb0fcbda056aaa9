/*
 * Code-behind for the proxy settings user control, which only loads its XAML layout.
 */
namespace Solvelin.MapoMat.Config.UC
{
    public partial class ProxyServerEditorUC : System.Windows.Controls.UserControl
    {
        public ProxyServerEditorUC()
        {
            this.InitializeComponent();
        }
    }
}
