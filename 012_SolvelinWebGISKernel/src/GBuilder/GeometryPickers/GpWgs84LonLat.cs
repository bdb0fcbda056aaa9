/*
 * Configures a GpWgs84 picker for plain longitude-then-latitude text without world-side markers.
 */
namespace Solvelin.WebGIS.Kernel.GBuilder.GeometryPickers
{
    /// <summary> Transformuje geometrie v zobrazovacim systemu WGS 84 a vystup formatuje na Lon Lat </summary>
    public class GpWgs84LonLat : GpWgs84 
    {
        /// <summary> Konstruktor, ve kterem se nastavuji vlastnosti pickeru </summary>
        public GpWgs84LonLat()
        {
            // InnerSeparator isn't set here, so the GpWgs84 default applies. The Cl and Scl
            // variants set ',' and ';' instead.
            this.LatLonOrder = false;              // poradi souradnic je x y
            this.ShowPofC  = false;                //nezobrazuji priznak strany
            Name = "WGS84 - Lon Lat";
            Description = "WGS 84 (geographic 2D) [EPSG:4326]";
            UserModes = new GBuilderUserMode[] { GBuilderUserMode.Extended };
        }
    }
}
