using System.Windows.Controls;

namespace ApplicationBase.UC
{
    /// <summary>
    /// Hlavní pohled: nástrojové lišty, plátno plovoucích panelů a seznam projektů.
    /// </summary>
    public partial class MainView : UserControl
    {
        public MainView()
        {
            InitializeComponent();
        }
    }
}
