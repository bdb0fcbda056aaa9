/*
 * Uses a FeatureLayer in SelectionOnly mode only to load a sub layer's service description. Once
 * the layer initializes, it fills the SubLayer's FieldCollection from LayerInfo.Fields when both
 * are present. On failure nothing is assigned, so FieldCollection stays unset.
 */
using ESRI.ArcGIS.Client;
using System;

namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
	class SubLayerInitializer : FeatureLayer
	{
		private SubLayer _SubLayer;

		public SubLayerInitializer(string Url, string Token, SubLayer SubLayer)
		{
			_SubLayer = SubLayer;
			this.Url = Url;
			this.Mode = QueryMode.SelectionOnly;
			this.Token = Token;

			this.Initialized += new EventHandler<EventArgs>(SolvelinFeatureLayer_Initialized);
			this.InitializationFailed += new EventHandler<EventArgs>(SolvelinFeatureLayer_InitializationFailed);
		}

		private void SolvelinFeatureLayer_Initialized(object sender, EventArgs e)
		{
			if (this.LayerInfo != null)
			{
				if (this.LayerInfo.Fields != null)
				{
					_SubLayer.FieldCollection = new SubLayerFieldCollection(LayerInfo.Fields);
				}
			}
		}

		private void SolvelinFeatureLayer_InitializationFailed(object sender, EventArgs e)
		{
		}
	}
}
