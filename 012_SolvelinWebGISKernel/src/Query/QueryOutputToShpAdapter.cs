/*
 * Builds the column definitions used to export a sublayer's query results to shapefile data. Each
 * field whose type maps to a supported data type becomes a nullable column. Its type, length and
 * precision come from the field metadata and from the string form of the values being exported.
 * When aliases are requested, domain-coded fields become string columns sized from their domain
 * values.
 */
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.Query.QueryPresenter;
using Solvelin.WebGIS.Kernel.ShpEditor.Export.Data;
using FieldType = ESRI.ArcGIS.Client.Field.FieldType;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solvelin.WebGIS.Kernel.Query
{
    class QueryOutputToShpAdapter
    {
        public XColumnCollection CreateColumnColection(SubLayer cSubLayer, IList<OutputFeature> cFeatures, Boolean cUseAliases)
        {
            XColumnCollection tColection = new XColumnCollection();

            bool lColumnHasAliases;
            Solvelin.WebGIS.Kernel.ShpEditor.Export.Data.DataAdapter.DataValueType lColumnDataType;
            int lColumnLength, lColumnPrecision;

            foreach (SubLayerField lColumn in cSubLayer.FieldCollection.Fields)
            {
                // Aliases apply only to fields that carry domain values; such a column is then
                // forced to String below.
                lColumnHasAliases = cUseAliases && lColumn.DomainValues != null;

                lColumnDataType = ParseColumnDataType(lColumn.FieldType);

                if (lColumnDataType != ShpEditor.Export.Data.DataAdapter.DataValueType.Unsupported)
                {
                    lColumnDataType = lColumnHasAliases ? Solvelin.WebGIS.Kernel.ShpEditor.Export.Data.DataAdapter.DataValueType.String : lColumnDataType;
                    lColumnPrecision = 0;
                    // Date columns get a fixed length of 8, and other types start from the field's
                    // declared length.
                    lColumnLength = lColumnDataType == ShpEditor.Export.Data.DataAdapter.DataValueType.Date ? 8 : lColumn.Length;

                    // Without aliases, each feature's value is found by mapping the field name
                    // back through OriginalAttributeNames to its attribute key, so every exported
                    // field needs such a mapping. Null values become empty strings. The sequence
                    // is lazy and is re-evaluated by each Count and Max below.
                    IEnumerable<String> lValues = !cUseAliases || lColumn.DomainValues == null
                        ? cFeatures.Select(x => x.Attributes[x.OriginalAttributeNames.FirstOrDefault(z => z.Value == lColumn.Name).Key] != null ? x.Attributes[x.OriginalAttributeNames.FirstOrDefault(z => z.Value == lColumn.Name).Key].ToString() : string.Empty)
                        : lColumn.DomainValues.Select(x => x.Value);

                    if (lColumnHasAliases)
                    {
                        // Domain values decide the length only when the field declares a length
                        // below 1.
                        lColumnLength = lColumn.Length < 1 ? CheckLength(lValues) : lColumn.Length;
                    }

                    // Alias columns are String by now, so only raw numeric values reach this
                    // sizing, which overrides the declared length.
                    if (lColumnDataType == ShpEditor.Export.Data.DataAdapter.DataValueType.Number)
                    {
                        if (lColumn.FieldType == FieldType.Single || lColumn.FieldType == FieldType.Double)
                        {
                            CheckPrecision(lValues, out lColumnLength, out lColumnPrecision);
                        }
                        else
                        {
                            lColumnLength = CheckLength(lValues);
                        }
                    }

                    tColection.AddColumn(lColumn.Name, lColumnDataType, true, lColumnLength, lColumnPrecision);
                }
            }
            return tColection;
        }

        private Solvelin.WebGIS.Kernel.ShpEditor.Export.Data.DataAdapter.DataValueType ParseColumnDataType(ESRI.ArcGIS.Client.Field.FieldType cColumnType)
        {
            switch (cColumnType)
            {
                case FieldType.Date:
                    return ShpEditor.Export.Data.DataAdapter.DataValueType.Date;
                case FieldType.SmallInteger:
                case FieldType.Integer:
                case FieldType.Single:
                case FieldType.Double:
                    return Solvelin.WebGIS.Kernel.ShpEditor.Export.Data.DataAdapter.DataValueType.Number;
                case FieldType.String:
                case FieldType.GUID:
                case FieldType.GlobalID:
                case FieldType.XML:
                    return Solvelin.WebGIS.Kernel.ShpEditor.Export.Data.DataAdapter.DataValueType.String;
            }
            return Solvelin.WebGIS.Kernel.ShpEditor.Export.Data.DataAdapter.DataValueType.Unsupported;
        }

        /// <summary>
        /// Commas are treated as decimal points. For example, "12.5" and "3,125" give an integer
        /// width of 2 and a precision of 3, so the length is 2+3+1=6, with the 1 for the separator.
        /// A minus sign counts toward the integer width, and an empty input gives a length of 1.
        /// </summary>
        private void CheckPrecision(IEnumerable<String> cValues, out int cLength, out int cPrecision)
        {
            IEnumerable<String> lAllValues = cValues.Select(x => x.Replace(",", "."));
            IEnumerable<String> lValues = lAllValues.Where(x => x.Contains("."));
            int lLength = (lAllValues.Count() == 0 ? 0 : (lAllValues.Select(x => x.Contains(".") ? x.Substring(0, x.IndexOf(".")) : x).Select(x => x.Length).Max()));
            int lPrecision = (lValues.Count() == 0 ? 0 : (lValues.Select(x => x.Substring(x.IndexOf("."))).Select(x => x.Length - 1).Max()));
            cPrecision = lPrecision < 0 ? 0 : lPrecision;
            cLength = lLength + cPrecision + 1;
        }

        private int CheckLength(IEnumerable<String> cValues)
        {
            // An empty value set still yields a width of 1, never zero.
            if (cValues.Count() == 0) { return 1; };
            return cValues.Select(x => x.Length).Max();
        }
    }
}
