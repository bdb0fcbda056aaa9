/*
 * A user control whose content is built entirely in XAML.
 */
using System.Windows.Controls;

namespace Solvelin.WebGIS.App.UC
{
    public partial class ColorPickerUC : UserControl
    {
        public ColorPickerUC()
        {
            InitializeComponent();
        }
    }
}
