using System.Collections.Generic;
using System.IO;

namespace Solvelin.WebGIS.Kernel.Interfaces
{
    /// <summary>
    /// Definiuje architekturę menedżera plików SHP.
    /// </summary>
    public interface IShpEditor
    {
        /// <summary>
        /// Załadowuje plik SHP.
        /// </summary>
        void LoadShapeFile();

        /// <summary>
        /// Wczytuje plik SHP wraz z plikiem DBF. To znaczy shape file i dbf file o tej samej nazwie.
        /// </summary>
        /// <param name="shapeFile">
        /// Plik SHP.
        /// </param>
        /// <param name="dbfFile">
        /// Plik DBF.
        /// </param>
        void LoadShapeFile(FileInfo shapeFile, FileInfo dbfFile);

        /// <summary>
        /// Pozwala na załadowanie wielu plików SHP i DBF.
        /// </summary>
        /// <param name="shapeFiles">
        /// Kolekcja plików Shapefile.
        /// </param>
        void LoadShapeFile(IEnumerable<FileInfo> shapeFiles);

        /// <summary>
        /// Zmienia kolor wczytanego pliku SHP.
        /// </summary>
        void ChangeShapefileColor();
        
    }
}
