using ESRI.ArcGIS.Client;

namespace Solvelin.WebGIS.Kernel.Measurement
{
    /// <summary>
    /// A graphic that shows a measured geometry on the map.
    /// </summary>
    public class MeasureGraphic : Graphic
    {
    }
}
