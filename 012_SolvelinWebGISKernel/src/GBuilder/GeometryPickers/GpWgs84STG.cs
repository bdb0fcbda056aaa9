/*
 * Converts map geometries between the national-grid coordinates used by the map and ST_Geometry
 * text in WGS 84, in either axis order. GetText clones each geometry, transforms it to WGS 84,
 * swaps x and y when LatLonOrder is set, and writes one record per line. GetGeometries goes the
 * other way: it splits the text on ';', parses each record, undoes the swap and transforms the
 * result back. One transformer instance serves both directions.
 */
using Solvelin.WebGIS.Kernel.GBuilder.CoordFormaters;
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;

namespace Solvelin.WebGIS.Kernel.GBuilder.GeometryPickers
{
    /// <summary> Zpracovava geometrie v zobrazovacim systemu WGS 84 a vystup formatuje pomoci standardu Simple Feature SQL </summary>
    public abstract class GpWgs84STG : GeometryPicker
    {
        /// <summary> Urcuje, zda souradnice budou na vystupu v poradi Lat Lon (true) nebo Lon Lat (false) </summary>
        protected bool LatLonOrder { get; set; }

        /// <summary> Transformator z Wgs84 do S-JTSK a zpet </summary>
        private CoordTransformations.SjtskWgs84CoordTransformer _Transformer = new CoordTransformations.SjtskWgs84CoordTransformer();
        
        /// <summary> Inicializuje zakladni vlastnosti a pridava coord formatery </summary>
        public GpWgs84STG()
        {
            Formats = new ICoordFormater[]         //nastaveni podporovanych formatu
            {new CoordFormaters.CfDecimal()};
            CurrentFormat = Formats[0];            //nastaveni vychoziho formatu
        }

        /// <summary> Provede konverzi ESRI geometrie do zadaneho formatu </summary>
        public override string GetText(IEnumerable<Geometry> Geometries)
        {
            StringBuilder SB = new StringBuilder();  //postupne budou pridavany radky vystupu
            Geometry CloneG;                         //transformovana sablona
            //projdou se sablony a formatuji se do vystupu
            foreach (var item in Geometries)
            {
                // The transformation changes the geometry it is given in place, so working on a
                // clone leaves the caller's map geometries unchanged.
                CloneG = Geometry.Clone(item);
                GeometryTransformer.TransformGeometry(_Transformer, CloneG, true);    //do WGS 84
                // The swap comes after the transformation because the transformer takes and
                // returns longitude as x. Swapping first would feed it latitude as longitude.
                if (this.LatLonOrder)
                {
                    CloneG = GeometryHelper.ReverseXY(CloneG, 1);     //WS 84 (vystup) - pokud je zadana rada LatLon, tak se prohodi souradnice x, y
                }
                // The ';' ends each record so that GetGeometries can split the text back into
                // records. AppendLine then puts each record on its own line.
                SB.AppendLine(string.Format("{0};",
                    GService.STGeometry.STGeometryParser.CreateSTGeometry(CloneG)));
            }
            return SB.ToString();
        }

        /// <summary> Zpracuje vstupni radek (WGS 84) a vrati pole ESRI sablon </summary>
        public override Geometry[] GetGeometries(string Source) 
        {
            List<Geometry> lRes = new List<Geometry>();  //inicializace vysledku
            // Catches failures outside the per-record loop, such as Split throwing on a null
            // Source. In that case the user gets ShowErrMessage and an empty array is returned.
            try
            {
                Geometry TransGeom;                //transformovana sablona
                // Only zero-length pieces are dropped. Each piece is trimmed before parsing, as the
                // newline that GetText writes after each ';' stays at the start of the next piece;
                // a trailing newline becomes a piece of its own that still reaches the parser.
                string[] Lines = Source.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);  //rozdelit radky, prazdne radky ignoruji
                StringBuilder SkippedRecords = new StringBuilder();       //pridam presksakovane zaznamy
                //projdou se jednotlive radky a je provedena konverze
                foreach (var Line in Lines)
                {
                    try
                    {
                        TransGeom = GService.STGeometry.STGeometryParser.CreateGeometry(Line.Trim());
                        // A null from the parser drops the record silently: it is neither returned
                        // nor listed as skipped.
                        if (TransGeom != null)
                        {
                            // The swap happens before the transformation, mirroring GetText, so
                            // the transformer again receives longitude as x.
                            if (this.LatLonOrder == true)     //pokud je rada LatLon, tak se prohodi souradnice x, y
                            {
                                TransGeom = GeometryHelper.ReverseXY(TransGeom, 1);   //WGS 84 (vstup)
                            }
                            //jelikoz see pouziva zadana projekce WGS 84, je transformovana do S-JTSK
                            GeometryTransformer.TransformGeometry(_Transformer, TransGeom, false);   //z WGS 84
                            if (TransGeom != null)
                            {
                                lRes.Add(TransGeom);
                            }
                            else
                            {
                                SkippedRecords.AppendLine(Line.Trim());   //nepodarilo se transformovat? (zadny kod)
                            }
                        }
                        
                    }
                    catch (Exception)
                    {
                        SkippedRecords.AppendLine(Line.Trim());  //pridej presksakovany radek
                    }
                }
                ShowSkippedRecords(SkippedRecords.ToString());    //informuje o presksakovanych zaznamech
            }
            catch (Exception ex)
            {
                ShowErrMessage(ex);
            }
            return lRes.ToArray();
        }
    }
}
