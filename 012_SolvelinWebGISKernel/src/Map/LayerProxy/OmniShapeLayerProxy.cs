using System;
using Solvelin.WebGIS.Kernel.Interfaces;
using Solvelin.WebGIS.ServiceLayer;
using Solvelin.WebGIS.Kernel.Map.Query;
using System.Collections.ObjectModel;

namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
    public class OmniShapeLayerProxy : MapLayerProxy
    {        /// <summary>
        /// Returns wether the layer has filter a apllied
        /// </summary>
        public Boolean FilterApplied { get; private set; }

        public ObservableCollection<SubLayer> SubLayers { get; private set; }
        public ObservableCollection<SubLayer> SelectedSubLayers { get; private set; }

        /// <summary>
        /// Initializes a new instance of the OmniShapeLayerProxy class.
        /// </summary>
        public OmniShapeLayerProxy(SolvelinOmniShapeLayer Layer)
            : base(Layer)
        {
        }

        internal override void InitializeTocProperties()
        {
        }
    }
}
