/*
 * Configures a GpWgs84 picker for comma-separated longitude and latitude with E/W and N/S markers.
 */
namespace Solvelin.WebGIS.Kernel.GBuilder.GeometryPickers
{
    /// <summary> Transformuje geometrie v zobrazovacim systemu WGS 84 a vystup formatuje na Lon[E/W],Lat[N/S] </summary>
    public class GpWgs84LonLatPCCl : GpWgs84 
    {
        /// <summary> Konstruktor, ve kterem se nastavuji vlastnosti pickeru </summary>
        public GpWgs84LonLatPCCl()
        {
            this.InnerSeparator = ",";             //je to jen carka
            this.LatLonOrder = false;              // poradi souradnic je x y
            // Combines the comma separator of GpWgs84LonLatCl with the markers of GpWgs84LonLatPC.
            // All three settings here must agree with the Name text below.
            this.ShowPofC = true;                  //zobrazuji priznak strany
            Name = "WGS84 - Lon[EW], Lat[NS]";
            Description = "souřadnice s uvedením světových stran\nWGS 84 (geographic 2D) [EPSG:4326]";
            UserModes = new GBuilderUserMode[] { GBuilderUserMode.Extended };
        }
    }
}
