/*
 * Code-behind of the layout template's form; it only loads the markup.
 */
using System.Windows.Controls;

namespace ApplicationBase.Presentation
{
    public partial class LayoutTemplateForm : UserControl
    {
        public LayoutTemplateForm()
        {
            InitializeComponent();
        }
    }
}
