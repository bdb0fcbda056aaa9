/*
 * Exports a map query result to shapefiles and reports the written paths through
 * QueryOutputToShapefileCompleted. After a folder is picked, sublayers whose features lack
 * geometry are asked one at a time to fetch it. Only when the last one signals completion are the
 * shapefiles built and saved together. Initialize must be called for the kernel to find this
 * instance through StaticMembers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Client;
using Solvelin.WebGIS.Kernel.General;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.Map.Query;
using Solvelin.WebGIS.Kernel.Query;
using Solvelin.WebGIS.Kernel.Query.QueryPresenter;
using Solvelin.WebGIS.Kernel.Query.UC;
using Solvelin.WebGIS.Kernel.ShpEditor.Export;
using Solvelin.WebGIS.Kernel.ShpEditor.Export.Data;

namespace Solvelin.WebGIS.Kernel.UserInteraction
{
    /// <summary>
    /// Hlásí aplikaci, co jádro udělalo za ni: cesty shapefilů, do kterých se uložily výsledky dotazu.
    /// </summary>
    public class GISKernelAppHandler
    {
        /// <summary>
        /// Carries the paths returned by ShapeFileManager.SaveData. It is not raised when there is
        /// no output or the folder choice is cancelled.
        /// </summary>
        public event EventHandler<IList<string>> QueryOutputToShapefileCompleted;

        /// <summary>
        /// Stává se obsluhou, kterou jádro používá.
        /// </summary>
        public void Initialize()
        {
            StaticMembers.GISKernelAppHandler = this;
        }

        /// <summary>
        /// Uloží výsledky dotazu do shapefilů (jeden na podvrstvu a typ geometrie) do zvolené
        /// složky a ohlásí zapsané soubory. Dotaz geometrii nevrací: chybějící geometrie prvků se
        /// nejprve dotáhnou (hromadná zpětná vazba podvrstvy), po jedné podvrstvě.
        /// </summary>
        internal void ExportQueryOutputToShapefile(MapQueryOutput cOutput, bool cUseAliases)
        {
            if (cOutput == null)
                return;
            string folder = ShapeFileManager.PickFileName();
            if (string.IsNullOrWhiteSpace(folder))
                return;

            // Only sublayers with at least one feature missing geometry are queued; if there are
            // none, writing starts at once.
            var pending = new Queue<SubLayerQueryOutput>(QueryOutputViewHelper.SubLayers(cOutput)
                .Where(x => x.Features != null && x.Features.Any(f => f.Geometry == null)));
            FetchGeometries(pending, () => WriteShapefiles(cOutput, folder, cUseAliases));
        }

        private static void FetchGeometries(Queue<SubLayerQueryOutput> cPending, Action cCompleted)
        {
            if (cPending.Count == 0)
            {
                cCompleted();
                return;
            }
            SubLayerQueryOutput output = cPending.Dequeue();
            // Assigned null first so the lambda can refer to itself and unsubscribe before moving
            // on, so a later completion from the same output does not restart the chain. If an
            // output never signals completion, the remaining outputs and the writing never run.
            EventHandler completed = null;
            completed = (s, e) =>
            {
                output.OnMultipleFeedbackCompleted -= completed;
                FetchGeometries(cPending, cCompleted);
            };
            output.OnMultipleFeedbackCompleted += completed;
            output.FeedBackMultiple();
        }

        private void WriteShapefiles(MapQueryOutput cOutput, string folder, bool cUseAliases)
        {
            // One ShapeFileData collects the files of all sublayers, so they are saved to the
            // folder in a single call.
            var data = new ShapeFileData();
            var manager = new WebShpManager();
            var adapter = new QueryOutputToShpAdapter();
            string err;
            foreach (SubLayerQueryOutput output in QueryOutputViewHelper.SubLayers(cOutput))
            {
                IList<OutputFeature> features = QueryOutputViewHelper.PresentFeatures(output);
                XColumnCollection columns = adapter.CreateColumnColection(output.SubLayer, features, cUseAliases);
                // Features still without geometry are left out of the shapefile.
                List<Graphic> graphics = features.Where(f => f.OriginalGraphic != null && f.OriginalGraphic.Geometry != null)
                    .Select(f => ToExportGraphic(f.OriginalGraphic, output.SubLayer, columns, cUseAliases)).ToList();
                // Each geometry group becomes its own shapefile, named after the sublayer, with a
                // new GUID as its ID.
                foreach (var group in GeometryHelper.CatgorizeGraphics(graphics))
                {
                    var shp = new XShapeFile(output.SubLayer.LayerName, group.Key, group.Value, columns, Guid.NewGuid().ToString());
                    manager.WriteSHP(new WebShapefileFactory().CreateWebSHP(shp), data, out err);
                }
            }
            List<string> files = ShapeFileManager.SaveData(folder, data, out err);
            QueryOutputToShapefileCompleted?.Invoke(this, files);
        }

        /// <summary>
        /// The feature's geometry with its values under the names of the export columns.
        /// </summary>
        private static Graphic ToExportGraphic(Graphic cFeature, SubLayer cSubLayer, XColumnCollection cColumns, bool cUseAliases)
        {
            var graphic = new Graphic() { Geometry = cFeature.Geometry };
            foreach (SubLayerField field in cSubLayer.FieldCollection.Fields)
            {
                // Only fields that have an export column are copied; a missing attribute becomes
                // null.
                if (cColumns.FindColumn(field.Name) == null)
                    continue;
                object value;
                cFeature.Attributes.TryGetValue(field.Name, out value);
                // Example: with aliases on and DomainValues {2: Asphalt}, a stored 2 is written as
                // Asphalt. Every value is then written as a string.
                if (cUseAliases && field.DomainValues != null && value != null && field.DomainValues.ContainsKey(value))
                    value = field.DomainValues[value];
                graphic.Attributes[field.Name] = value == null ? null : value.ToString();
            }
            return graphic;
        }
    }
}
