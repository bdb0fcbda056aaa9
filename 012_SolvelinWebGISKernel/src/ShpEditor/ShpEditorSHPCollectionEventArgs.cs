/*
 * Event data types for shapefile editor events: one carries a list of XShapeFile objects, the
 * other a single one.
 */
#region usings

using System;
using System.Collections.Generic;
using Solvelin.WebGIS.Kernel.ShpEditor.Export.Data;

#endregion

namespace Solvelin.WebGIS.Kernel.ShpEditor
{
    public class ShpEditorSHPCollectionEventArgs : EventArgs
    {
        public IList<XShapeFile> SHPCollection { get; set; }

        public ShpEditorSHPCollectionEventArgs(IList<XShapeFile> SHPCollection)
        {
            this.SHPCollection = SHPCollection;
        }
    }

    /// <summary>
    /// Single-shapefile counterpart of ShpEditorSHPCollectionEventArgs, storing the given reference
    /// as is.
    /// </summary>
    public class ShpEventArgs : EventArgs
    {
        public XShapeFile SHP { get; set; }

        public ShpEventArgs(XShapeFile SHP)
        {
            this.SHP = SHP;
        }
    }
}
