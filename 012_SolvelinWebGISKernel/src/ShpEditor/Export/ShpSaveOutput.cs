using System.Collections.Generic;

namespace Solvelin.WebGIS.Kernel.ShpEditor.Export
{
    /// <summary>
    /// Výsledek uložení shapefilu: zda se povedlo, zapsané soubory a případná chyba.
    /// </summary>
    public class ShpSaveOutput
    {
        public bool Succes { get; set; }
        public List<string> Files { get; set; }
        public string ErrMessage { get; set; }
    }
}
