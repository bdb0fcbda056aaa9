/*
 * Plain settings for a column to be added: its name, value type, maximum length and decimal
 * places.
 */
namespace Solvelin.WebGIS.Kernel.ShpEditor.Export.Data
{
    /// <summary>
    /// Definice nového sloupce tabulky.
    /// </summary>
    public class ColumnDef
    {
        public string Name { get; set; }
        public DataAdapter.DataValueType DataType { get; set; }
        public int MaxLength { get; set; }
        public int DecimalPlaces { get; set; }
    }
}
