/*
 * Applies the results of an editing task to the graphics collection of the shape file being
 * edited. Each result unit is classified by how many input and output graphics it has. A split
 * adds every output as a child of the found source graphic. A merge or a set of new points adds
 * outputs as new rows with the file's columns. Any other case marks the found inputs as updated.
 */
using Solvelin.WebGIS.Kernel.Editor;
using Solvelin.WebGIS.Kernel.GService.Result;
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.ShpEditor.Export.Data;

namespace Solvelin.WebGIS.Kernel.ShpEditor
{
    public class ShpEditorUnit : EditorUnitBase
    {
        /// <summary>
        /// Must be assigned before SetEditStatus gets a non-null result, because it is read there
        /// without a null check.
        /// </summary>
        internal XShapeFile SHP { get; set; }

        public ShpEditorUnit(MapProxy Map, MapLayerProxy MapLayer, string EditedLayerName) : base(Map, MapLayer, EditedLayerName) { }

        public override void SetEditStatus(TaskResult Result)
        {
            if (Result == null) { return; }

            XGraphic xG;
            XGraphicCollection XGC = this.SHP.XGraphics;

            foreach (TaskResultUnit resultUnit in Result)
            {
                // Example: 1 input and 3 outputs is a split; 2 inputs and 1 output is a merge; 1
                // input and 1 output falls through to the update branch.
                if (resultUnit.Input.Count == 1 && resultUnit.Output.Count > 1)
                {// deleted source and added parts...
                    foreach (ESRI.ArcGIS.Client.Graphic parent in resultUnit.Input)
                    {
                        // If the source graphic is not in the collection, its outputs are not
                        // added.
                        xG = XGC.FindGraphic(parent, true);
                        if (xG != null)
                        {
                            foreach (ESRI.ArcGIS.Client.Graphic child in resultUnit.Output)
                            {
                                XGC.AddGraphic(xG, child);
                            }
                        }
                    }
                }
                else if (resultUnit.Input.Count > 1 && resultUnit.Output.Count == 1)
                {// union one parent...
                    // The merged inputs are not looked up or marked here; only the single output
                    // is added.
                    XGC.AddGraphic(resultUnit.Output[0], SHP.ColumnCollection);
                }
                else if (resultUnit.Input.Count == 0 && resultUnit.Output.Count > 0)
                {// address points...
                    foreach (ESRI.ArcGIS.Client.Graphic child in resultUnit.Output) { XGC.AddGraphic(child, SHP.ColumnCollection); }
                }
                else
                {
                    foreach (ESRI.ArcGIS.Client.Graphic parent in resultUnit.Input)
                    {
                        xG = XGC.FindGraphic(parent);
                        // Input graphics missing from the collection are skipped.
                        if (xG != null) { xG.RowEditMode = XGraphicEditModeEnum.Update; }
                    }
                }
            }
        }

    }
}
