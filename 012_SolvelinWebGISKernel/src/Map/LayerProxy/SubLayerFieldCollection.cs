/*
 * Wraps a mutable list of SubLayerField. The second constructor converts each ESRI Field in order,
 * and a null list throws.
 */
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.FeatureService;
using ESRI.ArcGIS.Client.Tasks;
using System.Collections.Generic;

namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
	public class SubLayerFieldCollection
	{
		private List<SubLayerField> _Fields = new List<SubLayerField>();
		public List<SubLayerField> Fields { get { return _Fields; } set { _Fields = value; } }

		public SubLayerFieldCollection() { }

		public SubLayerFieldCollection(List<ESRI.ArcGIS.Client.Field> cFields)
		{
			foreach (ESRI.ArcGIS.Client.Field cField in cFields)
			{
				Fields.Add(new SubLayerField(cField));
			}
		}
	}
}
