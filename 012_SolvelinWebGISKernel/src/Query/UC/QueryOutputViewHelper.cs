/*
 * Shared by the form, grid and single-grid views. Output fields are mapped to GridFeature property
 * names: N for numbers, D for dates and S for the rest. PresentFeatures wraps each graphic in a
 * GridFeature once and caches the list on the sublayer output, and FillGrid builds columns bound
 * to those property names. FormRows reads values straight from the graphic's attributes, and
 * Feedback passes one feature's geometry and ID to the sublayer output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using ESRI.ArcGIS.Client;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.Map.Query;
using Solvelin.WebGIS.Kernel.Query.QueryPresenter;
using FieldType = ESRI.ArcGIS.Client.Field.FieldType;

namespace Solvelin.WebGIS.Kernel.Query.UC
{
    /// <summary>
    /// Podklad výstupních pohledů: prvky podvrstvy jako řádky (GridFeature s vlastnostmi N#, S#, D#
    /// podle typu pole), sloupce s názvy polí a zpětná vazba na prvek (blik, přiblížení, posun).
    /// </summary>
    internal static class QueryOutputViewHelper
    {
        /// <summary>
        /// Vlastnost řádku pro každé výstupní pole, podle jeho jména (klíče atributů prvku).
        /// </summary>
        private static Dictionary<string, string> CreateConverter(IEnumerable<SubLayerField> cFields)
        {
            var converter = new Dictionary<string, string>();
            // Each kind has its own counter, so numbers get N1..N50, dates D1..D50 and other types
            // S1..S150; a field past its limit gets no property and no grid column. For example,
            // Integer, String, Double, Date become N1, S1, N2, D1.
            int n = 0, s = 0, d = 0;
            foreach (SubLayerField field in cFields)
            {
                string property;
                switch (field.FieldType)
                {
                    case FieldType.SmallInteger:
                    case FieldType.Integer:
                    case FieldType.Single:
                    case FieldType.Double:
                    case FieldType.OID:
                        property = n < 50 ? "N" + (++n) : null;
                        break;
                    case FieldType.Date:
                        property = d < 50 ? "D" + (++d) : null;
                        break;
                    default:
                        property = s < 150 ? "S" + (++s) : null;
                        break;
                }
                // A repeated field name keeps its first property, but its counter has already
                // moved on, so the next field of that kind skips a number.
                if (property != null && !converter.ContainsKey(field.Name))
                    converter.Add(field.Name, property);
            }
            return converter;
        }

        private static IList<SubLayerField> Fields(SubLayerQueryOutput cOutput)
        {
            // Custom output fields are used when there is at least one; otherwise the sublayer's
            // configured query output fields are used.
            return cOutput.CustomQueryOutputFields != null && cOutput.CustomQueryOutputFields.Count > 0
                ? cOutput.CustomQueryOutputFields
                : cOutput.SubLayer.QueryOutputFieldCollection.Fields.ToList();
        }

        /// <summary>
        /// Vytvoří (jednou) prezentované prvky podvrstvy.
        /// </summary>
        internal static IList<OutputFeature> PresentFeatures(SubLayerQueryOutput cOutput)
        {
            // Once the list is built it is reused, so later changes to the fields do not rebuild
            // the rows.
            if (cOutput.PresentedFeatures != null)
                return cOutput.PresentedFeatures;
            var converter = CreateConverter(Fields(cOutput));
            SubLayerField oid = cOutput.SubLayer.OIDField;
            var features = new List<OutputFeature>();
            foreach (Graphic graphic in cOutput.Features ?? new List<Graphic>())
            {
                var feature = new GridFeature(converter, graphic.Attributes) { OriginalGraphic = graphic };
                object id;
                if (oid != null && graphic.Attributes.TryGetValue(oid.Name, out id) && id != null)
                {
                    int value;
                    // The OID is turned into invariant text and parsed as an int: 42 or 42L gives
                    // 42, while 3.5 or a value beyond int range leaves ID unset.
                    if (int.TryParse(Convert.ToString(id, System.Globalization.CultureInfo.InvariantCulture), out value))
                        feature.ID = value;
                }
                features.Add(feature);
            }
            cOutput.PresentedFeatures = features;
            return features;
        }

        /// <summary>
        /// Naplní tabulku prvky podvrstvy.
        /// </summary>
        internal static void FillGrid(DataGrid cGrid, SubLayerQueryOutput cOutput)
        {
            // Clearing first means a null sublayer leaves the table empty instead of showing the
            // previous sublayer.
            cGrid.Columns.Clear();
            cGrid.ItemsSource = null;
            if (cOutput == null)
                return;
            var converter = CreateConverter(Fields(cOutput));
            // Only fields that got a property have a column, in the order of the field list.
            foreach (SubLayerField field in Fields(cOutput).Where(x => converter.ContainsKey(x.Name)))
            {
                string property = converter[field.Name];
                // Date columns bind to the DateTimeHx member of the D property and sort by its
                // DateTimeSort member; other columns bind and sort by the property itself.
                cGrid.Columns.Add(new DataGridTextColumn()
                {
                    Header = cOutput.UseAliasesAndDomain && !string.IsNullOrEmpty(field.Alias) ? field.Alias : field.Name,
                    Binding = new System.Windows.Data.Binding(property.StartsWith("D") ? property + ".DateTimeHx" : property),
                    SortMemberPath = property.StartsWith("D") ? property + ".DateTimeSort" : property,
                    IsReadOnly = true
                });
            }
            cGrid.ItemsSource = PresentFeatures(cOutput);
        }

        /// <summary>
        /// Řádky formuláře: název pole a hodnota.
        /// </summary>
        internal static IEnumerable<KeyValuePair<string, object>> FormRows(SubLayerQueryOutput cOutput, OutputFeature cFeature)
        {
            foreach (SubLayerField field in Fields(cOutput))
            {
                object value;
                // Fields missing from the graphic's attributes give no row, and unlike the grid,
                // no per-type limit applies here.
                if (cFeature.OriginalGraphic != null && cFeature.OriginalGraphic.Attributes.TryGetValue(field.Name, out value))
                {
                    // With aliases and domains on, a coded value found in the field's domain is
                    // shown as its domain entry.
                    if (cOutput.UseAliasesAndDomain && field.DomainValues != null && value != null && field.DomainValues.ContainsKey(value))
                        value = field.DomainValues[value];
                    yield return new KeyValuePair<string, object>(cOutput.UseAliasesAndDomain && !string.IsNullOrEmpty(field.Alias) ? field.Alias : field.Name, value);
                }
            }
        }

        /// <summary>
        /// Zpětná vazba na prvek v mapě podle režimu prezentace výsledků.
        /// </summary>
        internal static void Feedback(SubLayerQueryOutput cOutput, OutputFeature cFeature)
        {
            if (cOutput == null || cFeature == null)
                return;
            cOutput.FeedBack(new QueryOutputFeedbackArgs()
            {
                Features = new[] { new FeedbackGraphic(cFeature.OriginalGraphic == null ? null : cFeature.OriginalGraphic.Geometry, cFeature.ID) }
            });
        }

        internal static IEnumerable<SubLayerQueryOutput> SubLayers(MapQueryOutput cOutput)
        {
            return cOutput == null ? new SubLayerQueryOutput[0] : cOutput.LayersOutput.SelectMany(x => x.SubLayersOutput);
        }
    }
}
