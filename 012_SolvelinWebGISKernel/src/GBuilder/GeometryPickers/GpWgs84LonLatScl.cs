/*
 * Configures a GpWgs84 picker for longitude and latitude separated by a semicolon, without
 * world-side markers.
 */
namespace Solvelin.WebGIS.Kernel.GBuilder.GeometryPickers
{
    /// <summary> Transformuje geometrie v zobrazovacim systemu WGS 84 a vystup formatuje na Lon; Lat </summary>
    public class GpWgs84LonLatScl : GpWgs84 
    {
        /// <summary> Konstruktor, ve kterem se nastavuji vlastnosti pickeru </summary>
        public GpWgs84LonLatScl()
        {
            this.InnerSeparator = ";";             //je to jen strednik
            this.LatLonOrder = false;              // poradi souradnic je x y
            this.ShowPofC = false;                 //nezobrazuji priznak strany
            Name = "WGS84 - Lon; Lat";
            Description = "WGS 84 (geographic 2D) [EPSG:4326]";
            UserModes = new GBuilderUserMode[] { GBuilderUserMode.Extended };
            // Adds CfDecimalColon after the formats GpWgs84 already lists, so this picker offers
            // one more choice than GpWgs84LonLat and GpWgs84LonLatCl.
            Formats.Add(new CoordFormaters.CfDecimalColon());     //pridani dalsiho formatu
        }
    }
}
