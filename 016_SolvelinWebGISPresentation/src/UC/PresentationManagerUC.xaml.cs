/*
 * Code-behind of the presentation manager view; it only loads the XAML.
 */
using System.Windows.Controls;

namespace Solvelin.WebGIS.Presentation.UC
{
    public partial class PresentationManagerUC : UserControl
    {
        public PresentationManagerUC()
        {
            InitializeComponent();
        }
    }
}
