/*
 * Hosts the shapefile editor's toolbar and exposes the one named in XAML to other code.
 */
using System.Windows.Controls;

namespace Solvelin.WebGIS.App.ShpEditor
{
    public partial class ShpEditorUC : UserControl
    {
        public Toolbar.Toolbar Toolbar
        {
            get { return this.XToolbar; }
        }

        public ShpEditorUC()
        {
            InitializeComponent();
        }
    }
}
