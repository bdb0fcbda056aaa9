/*
 * Derives from the ArcGIS Graphic with no added members or behavior.
 */
using ESRI.ArcGIS.Client;

namespace Solvelin.WebGIS.Kernel.GBuilder
{
    public class GBuilderGraphic : Graphic
    {
        public GBuilderGraphic()
        {
        }
    }
}
