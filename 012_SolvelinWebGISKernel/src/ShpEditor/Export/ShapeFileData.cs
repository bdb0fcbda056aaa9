/*
 * Holds generated files in memory, keyed by file name with extension.
 */
using System.Collections.Generic;

namespace Solvelin.WebGIS.Kernel.ShpEditor.Export
{
    public class ShapeFileData : Dictionary<string,byte[]>
    {       
    }
}
