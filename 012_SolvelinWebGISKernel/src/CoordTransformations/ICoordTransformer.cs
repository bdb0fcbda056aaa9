using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Kernel.CoordTransformations
{
    /// <summary>
    /// Transformation between geographic coordinates and a projected system, both normalized
    /// (X positive to east, Y positive to north).
    /// </summary>
    public interface ICoordTransformer
    {
        MapPoint TransformNormalized(MapPoint Point);
        MapPoint TransformNormalized(double Lambda, double Phi);
        void TransformNormalized(double Lambda, double Phi, out double X, out double Y);
        MapPoint InverseTransformNormalized(MapPoint Point);
        MapPoint InverseTransformNormalized(double X, double Y);
        void InverseTransformNormalized(double X, double Y, out double Lambda, out double Phi);
    }
}
