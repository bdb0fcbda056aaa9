/*
 * Feature layer subclass whose constructor adds nothing to the base FeatureLayer.
 */
using ESRI.ArcGIS.Client;

namespace Solvelin.WebGIS.Kernel.Map.Layers
{
    public class ArcGISFeatureServiceLayer : FeatureLayer
    {
        public ArcGISFeatureServiceLayer()
        {
         
        }
    }
    

}
