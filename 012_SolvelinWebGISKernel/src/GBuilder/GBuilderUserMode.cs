/*
 * Numbered user modes: Form is zero, and Extended, Gpx and ST_Geometry follow as 1 to 3.
 */
namespace Solvelin.WebGIS.Kernel.GBuilder
{
    public enum GBuilderUserMode
    {
        Form = 0,
        Extended,
        Gpx,
        ST_Geometry
    }
}
