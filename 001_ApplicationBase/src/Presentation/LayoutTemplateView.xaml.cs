/*
 * Code-behind of the layout template's view; it only loads the markup.
 */
using System.Windows.Controls;

namespace ApplicationBase.Presentation
{
    public partial class LayoutTemplateView : UserControl
    {
        public LayoutTemplateView()
        {
            InitializeComponent();
        }
    }
}
