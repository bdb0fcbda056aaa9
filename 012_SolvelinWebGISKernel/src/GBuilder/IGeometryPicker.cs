using System.Collections.Generic;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.GBuilder.CoordFormaters;

namespace Solvelin.WebGIS.Kernel.GBuilder
{
    /// <summary>
    /// Převodník mezi textem v jednom souřadnicovém formátu a geometriemi.
    /// </summary>
    public interface IGeometryPicker
    {
        /// <summary>
        /// Hlášení o posledním převodu (např. chybný řádek).
        /// </summary>
        string Message { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        /// <summary>
        /// Režimy uživatele, ve kterých je převodník nabízen.
        /// </summary>
        GBuilderUserMode[] UserModes { get; set; }
        IList<ICoordFormater> Formats { get; set; }
        ICoordFormater CurrentFormat { get; set; }
        /// <summary>
        /// Přípona souboru pro uložení a načtení textu.
        /// </summary>
        string FileExtension { get; set; }

        string GetText(IEnumerable<Geometry> Geometries);
        string GetText(IEnumerable<Graphic> Graphics);
        Geometry[] GetGeometries(string Source);
    }
}
