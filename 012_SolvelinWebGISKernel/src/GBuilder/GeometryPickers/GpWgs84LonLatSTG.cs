/*
 * Configures the ST_Geometry picker to read and write WGS 84 records with longitude first.
 */
namespace Solvelin.WebGIS.Kernel.GBuilder.GeometryPickers
{
    /// <summary> Transformuje geometrie v zobrazovacim systemu WGS 84 a vystup formatuje pomoci standardu Simple Feature SQL - poradi souradnic LonLat </summary>
    public class GpWgs84LonLatSTG : GpWgs84STG
    {
        /// <summary> Konstruktor, ve kterem se nastavuji vlastnosti pickeru </summary>
        public GpWgs84LonLatSTG()
        {
            // false means GpWgs84STG writes and reads the transformer's x/y order unchanged, with
            // no swap in either direction.
            this.LatLonOrder = false;              // poradi souradnic je x y
            Name = "WGS84 - Lon Lat (ST_Geometry)";
            Description =  "bod, linie, polygon\nWGS 84 (geographic 2D) [EPSG:4326]";
            UserModes = new GBuilderUserMode[] { GBuilderUserMode.Extended, GBuilderUserMode.ST_Geometry };
        }
    }
}
