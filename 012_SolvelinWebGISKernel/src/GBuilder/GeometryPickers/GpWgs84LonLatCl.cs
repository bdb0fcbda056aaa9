/*
 * Configures a GpWgs84 picker for longitude and latitude separated by a comma, without world-side
 * markers.
 */
namespace Solvelin.WebGIS.Kernel.GBuilder.GeometryPickers
{
    /// <summary> Transformuje geometrie v zobrazovacim systemu WGS 84 a vystup formatuje na Lon, Lat </summary>
    public class GpWgs84LonLatCl : GpWgs84 
    {
        /// <summary> Konstruktor, ve kterem se nastavuji vlastnosti pickeru </summary>
        public GpWgs84LonLatCl()
        {
            // This separator is the only setting that differs from GpWgs84LonLat.
            // GpWgs84LonLatPCCl pairs the same separator with ShowPofC set to true.
            this.InnerSeparator = ",";             //je to jen carka
            this.LatLonOrder = false;              // poradi souradnic je x y
            this.ShowPofC = false;                 //nezobrazuji priznak strany
            Name = "WGS84 - Lon, Lat";
            Description = "WGS 84 (geographic 2D) [EPSG:4326]";
            UserModes = new GBuilderUserMode[] { GBuilderUserMode.Extended };
        }
    }
}
