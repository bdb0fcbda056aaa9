using System;


using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.GService.Result;

using Solvelin.WebGIS.Kernel.Map;

namespace Solvelin.WebGIS.Kernel.Editor
{
    public class EditorBaseUnitEventArgs: EventArgs
    {
        /// <summary>
        /// editor unit
        /// </summary>
        public EditorUnitBase EditorUnit { get; set; }

        /// <summary>
        /// New input
        /// </summary>
        /// <param name="EditorUnit">selected editor unit</param>
        public EditorBaseUnitEventArgs(EditorUnitBase EditorUnit)
        {
            this.EditorUnit = EditorUnit;
        }
    }

    public class EditorGeomeryAddedEventArgs : EventArgs
    {
        /// <summary>
        /// Graphics which was sent to the draw manager
        /// </summary>
        public Graphic GraphicForEdit { get; set; }

        /// <summary>
        /// New input
        /// </summary>
        /// <param name="Graphic">selected graphic</param>
        public EditorGeomeryAddedEventArgs(Graphic Graphic)
        {
            this.GraphicForEdit = Graphic;
        }
    }

    public class EditorGeomeryEditEventArgs : EventArgs
    {
        /// <summary>
        /// Result after the edit operation
        /// </summary>
        public TaskResult Result { get; set; }

        /// <summary>
        /// New input
        /// </summary>
        /// <param name="Result">result of the edit operation</param>
        public EditorGeomeryEditEventArgs(TaskResult Result)
        {
            this.Result = Result;
        }
    }
}
