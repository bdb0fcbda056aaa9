using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Kernel.GBuilder.GeometryPickers
{
}
