/*
 * Hosts the horizontal toolbar of the table of contents, like MapToolbar.
 */
using System.Windows.Controls;

namespace Solvelin.WebGIS.Kernel.Map.UC
{
    public partial class TocToolbar : UserControl
    {
        public Toolbar.Toolbar Toolbar
        {
            get { return this.XToolbar; }
        }

        public TocToolbar()
        {
            InitializeComponent();
        }
    }
}
