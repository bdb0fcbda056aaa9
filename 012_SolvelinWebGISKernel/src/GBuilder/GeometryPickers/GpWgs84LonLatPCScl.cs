/*
 * Configures a GpWgs84 picker for semicolon-separated longitude and latitude with E/W and N/S
 * markers.
 */
namespace Solvelin.WebGIS.Kernel.GBuilder.GeometryPickers
{
    /// <summary> Transformuje geometrie v zobrazovacim systemu WGS 84 a vystup formatuje na Lon[E/W]; Lat[N/S] </summary>
    public class GpWgs84LonLatPCScl : GpWgs84
    {
        /// <summary> Konstruktor, ve kterem se nastavuji vlastnosti pickeru </summary>
        public GpWgs84LonLatPCScl()
        {
            this.InnerSeparator = ";";              //je to jen strednik
            this.LatLonOrder = false;               // poradi souradnic je x y
            this.ShowPofC = true;                   //zobrazuji priznak strany
            Name = "WGS84 - Lon[EW]; Lat[NS]";
            Description = "souřadnice s uvedením světových stran\nWGS 84 (geographic 2D) [EPSG:4326]";
            UserModes = new GBuilderUserMode[] { GBuilderUserMode.Extended };
            // As in GpWgs84LonLatScl, this semicolon variant also offers CfDecimalColon, appended
            // after the formats GpWgs84 already provides. None of the other GpWgs84 variants shown
            // adds it.
            Formats.Add(new CoordFormaters.CfDecimalColon());     //pridani dalsiho formatu
        }
    }
}
