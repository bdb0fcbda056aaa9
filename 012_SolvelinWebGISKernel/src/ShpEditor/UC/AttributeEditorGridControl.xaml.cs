using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using Solvelin.WebGIS.Kernel.ShpEditor.Export.Data;

namespace Solvelin.WebGIS.Kernel.ShpEditor.UC
{
    /// <summary>
    /// Atributová tabulka shapefilu: řádek je prvek (XGraphic), sloupec je vázán na vlastnost
    /// N1..N50 nebo S1..S50, na kterou je sloupec tabulky převeden. DataContext je XShapeFile.
    /// </summary>
    public partial class AttributeEditorGridControl : UserControl
    {
        public AttributeEditorGridControl()
        {
            InitializeComponent();
        }

        public void ResetDataGrid()
        {
            DataPresenter.Columns.Clear();
            DataPresenter.SelectedItems.Clear();
        }

        /// <summary>
        /// Sloupce tabulky podle sloupců shapefilu, v jejich pořadí.
        /// </summary>
        public void CreateOrUpdateDataGridFields(Dictionary<string, int> cPropertyConverter, XColumnCollection cColumns)
        {
            DataPresenter.Columns.Clear();
            foreach (DataColumn column in cColumns.Columns.Where(x => x.Visible))
            {
                string property = cPropertyConverter.Where(x => x.Value == column.ID).Select(x => x.Key).FirstOrDefault();
                if (property != null)
                {
                    DataPresenter.Columns.Add(new DataGridTextColumn()
                    {
                        Header = column.Name,
                        Binding = new System.Windows.Data.Binding(property) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.LostFocus }
                    });
                }
            }
        }
    }
}
