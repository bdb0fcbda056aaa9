/*
 * Describes one attribute column as the shapefile editor keeps it.
 */
namespace Solvelin.WebGIS.Kernel.ShpEditor.Export.Data
{
    /// <summary>
    /// Sloupec atributové tabulky shapefilu.
    /// </summary>
    public class DataColumn
    {
        /// <summary>
        /// The setter is internal, so IDs are assigned inside this assembly by
        /// XColumnCollection.AddColumn.
        /// </summary>
        public int ID { get; internal set; }
        public string Name { get; set; }
        public DataAdapter.DataValueType DataType { get; set; }
        public bool Visible { get; set; }
        public int MaxLength { get; set; }
        public int DecimalPlaces { get; set; }
    }
}
