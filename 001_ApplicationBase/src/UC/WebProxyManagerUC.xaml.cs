using System.Windows.Controls;

namespace ApplicationBase.UC
{
    /// <summary>
    /// Přihlášení k proxy serveru; DataContext je WebProxyManager.
    /// </summary>
    public partial class WebProxyManagerUC : UserControl
    {
        public WebProxyManagerUC()
        {
            InitializeComponent();
        }
    }
}
