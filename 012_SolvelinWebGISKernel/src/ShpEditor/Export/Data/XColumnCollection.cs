/*
 * Keeps the attribute columns in an ObservableCollection, so bound views see additions, removals
 * and moves. Each added column gets the next ID from a counter. Columns are found by ID or name,
 * removed by ID and moved by name.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Solvelin.NetTopologySuiteContribSL.IO;

namespace Solvelin.WebGIS.Kernel.ShpEditor.Export.Data
{
    /// <summary>
    /// Sloupce atributové tabulky; každý dostane při přidání nové ID, které se neopakuje.
    /// </summary>
    public class XColumnCollection
    {
        /// <summary>
        /// The counter is never decremented, so a removed column's ID is not given out again: add
        /// three columns to get 0, 1, 2, remove 1, and the next is 3.
        /// </summary>
        private int _NextID = 0;

        public ObservableCollection<DataColumn> Columns { get; private set; }

        public XColumnCollection()
        {
            Columns = new ObservableCollection<DataColumn>();
        }

        public DataColumn AddColumn(string cName, DataAdapter.DataValueType cDataType, bool cVisible, int cMaxLength, int cDecimalPlaces)
        {
            var column = new DataColumn()
            {
                ID = _NextID++,
                Name = cName,
                DataType = cDataType,
                Visible = cVisible,
                MaxLength = cMaxLength,
                DecimalPlaces = cDecimalPlaces
            };
            Columns.Add(column);
            return column;
        }

        public DataColumn AddColumn(DbaseFieldDescriptor cDescriptor)
        {
            // The dBase type letter maps C to String, N and F to Number, D to Date and anything
            // else to Unsupported; these columns are always visible.
            return AddColumn(cDescriptor.Name, DataAdapter.ParseDataType(cDescriptor.DbaseType), true, cDescriptor.Length, cDescriptor.DecimalCount);
        }

        /// <summary>
        /// Odebere sloupec podle ID a vrátí ho (null, pokud takový není).
        /// </summary>
        public DataColumn RemoveColumn(int cID)
        {
            DataColumn column = FindColumn(cID);
            if (column != null)
            {
                Columns.Remove(column);
            }
            return column;
        }

        public DataColumn FindColumn(int cID)
        {
            return Columns.FirstOrDefault(x => x.ID == cID);
        }

        public DataColumn FindColumn(string cName)
        {
            // AddColumn does not check names, so when names repeat the first match wins.
            return Columns.FirstOrDefault(x => x.Name == cName);
        }

        /// <summary>
        /// Přesune sloupec daného jména na danou pozici.
        /// </summary>
        public void CheckColumnPosition(string cName, int cPosition)
        {
            DataColumn column = FindColumn(cName);
            // An unknown name or a position outside the list does nothing.
            if (column == null || cPosition < 0 || cPosition >= Columns.Count)
            {
                return;
            }
            int index = Columns.IndexOf(column);
            if (index != cPosition)
            {
                Columns.Move(index, cPosition);
            }
        }
    }
}
