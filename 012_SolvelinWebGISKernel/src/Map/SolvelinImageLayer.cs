/*
 * Declares an element layer type that records the image file path it was created from.
 */
using ESRI.ArcGIS.Client;

namespace Solvelin.WebGIS.Kernel.Map
{
    public class SolvelinImageLayer : ElementLayer
    {
        public string FullFileName { get; set; }

        public SolvelinImageLayer(string cFileName)
        {
            FullFileName = cFileName;
        }
    }
}
