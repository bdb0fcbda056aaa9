/*
 * Hosts a horizontal toolbar and exposes it through Toolbar, so callers add items to the inner
 * control directly.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Solvelin.Toolbar;

namespace Solvelin.WebGIS.Kernel.Map.UC
{
    public partial class MapToolbar : UserControl
    {
        public Toolbar.Toolbar Toolbar
        {
            get { return this.XToolbar; }
        }

        public MapToolbar()
        {
            InitializeComponent();
        }
    }
}
