/*
 * Configures the ST_Geometry picker to read and write WGS 84 records with latitude first.
 */
namespace Solvelin.WebGIS.Kernel.GBuilder.GeometryPickers
{
    /// <summary> Transformuje geometrie v zobrazovacim systemu WGS 84 a vystup formatuje pomoci standardu Simple Feature SQL - poradi souradnice obracene (LatLon) </summary>
    public class GpWgs84LatLonSTG : GpWgs84STG
    {
        /// <summary> Konstruktor, ve kterem se nastavuji vlastnosti pickeru </summary>
        public GpWgs84LatLonSTG() 
        {
            // true makes GpWgs84STG swap x and y after transforming on output and before
            // transforming back on input.
            this.LatLonOrder = true;                //poradi souradnic y x
            Name = "WGS84 - Lat Lon (ST_Geometry)";
            Description = "bod, linie, polygon\nWGS 84 (geographic 2D) [EPSG:4326]";
            UserModes = new GBuilderUserMode[] { GBuilderUserMode.Extended, GBuilderUserMode.ST_Geometry };
        }
    }
}
