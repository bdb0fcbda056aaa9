/*
 * Configures a GpWgs84 picker that writes longitude then latitude with E/W and N/S markers, as its
 * Name shows.
 */
namespace Solvelin.WebGIS.Kernel.GBuilder.GeometryPickers
{
    /// <summary> Transformuje geometrie v zobrazovacim systemu WGS 84 a vystup formatuje na Lon[E/W] Lat[N/S] </summary>
    public class GpWgs84LonLatPC : GpWgs84
    {
        /// <summary> Konstruktor, ve kterem se nastavuji vlastnosti pickeru </summary>
        public GpWgs84LonLatPC()
        {
            this.LatLonOrder = false;               // poradi souradnic je x y
            // ShowPofC set to true is what separates this picker from GpWgs84LonLat.
            // InnerSeparator keeps the GpWgs84 default.
            this.ShowPofC = true;                   //zobrazuji priznak strany
            Name = "WGS84 - Lon[EW] Lat[NS]";
            Description = "souřadnice s uvedením světových stran\nWGS 84 (geographic 2D) [EPSG:4326]";
            UserModes = new GBuilderUserMode[] { GBuilderUserMode.Extended };
        }
    }
}
