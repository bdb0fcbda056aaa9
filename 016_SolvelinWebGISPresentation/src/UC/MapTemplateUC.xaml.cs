/*
 * The map of a layout: a copy of the active map's layers over the layout's extent, with the
 * copyright text in its corner.
 */
using System;
using System.Windows.Controls;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Presentation.UC
{
    public partial class MapTemplateUC : UserControl
    {
        public event EventHandler<ProgressEventArgs> Progress;

        public MapTemplateUC()
        {
            InitializeComponent();
            MyMap.Progress += (s, e) => { if (Progress != null) Progress(this, e); };
        }

        public string Copyright
        {
            get { return XCopyright.Text; }
            set { XCopyright.Text = value; }
        }

        public Envelope Extent
        {
            get { return MyMap.Extent; }
            set { MyMap.Extent = value; }
        }

        public LayerCollection Layers
        {
            get { return MyMap.Layers; }
        }

        public void AddLayer(Layer cLayer)
        {
            MyMap.Layers.Add(cLayer);
        }
    }
}
