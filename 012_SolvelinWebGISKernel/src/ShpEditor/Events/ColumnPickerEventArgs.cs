/*
 * Event payload classes that carry a column definition, column IDs to remove, a graphic, or a map
 * envelope from whoever raises an event to its handlers. The two table-settings payloads derive
 * from an empty base, so one handler signature can accept either kind.
 */
using System;
using System.Collections.Generic;
using Solvelin.WebGIS.Kernel.ShpEditor.Export.Data;

namespace Solvelin.WebGIS.Kernel.ShpEditor.Events
{
  public class ColumnPickerEventArgs : EventArgs
  {
    public ColumnDef ColumnDef { get; set; }

    public ColumnPickerEventArgs(ColumnDef Def)
    {
      ColumnDef = Def;
    }
  }

  public class TableSettingsEventArgs : EventArgs
  {
    public TableSettingsEventArgs()
    {
    }
  }

  public class TableSettingsNewColumnEventArgs : TableSettingsEventArgs
  {
    public ColumnDef ColumnDef { get; set; }

    public TableSettingsNewColumnEventArgs(ColumnDef Def)
    {
      ColumnDef = Def;
    }
  }

  public class TableSettingsRemoveColumnsEventArgs : TableSettingsEventArgs
  {
    /// <summary>
    /// Starts empty and is filled only through AddColumn; duplicate IDs are kept as added.
    /// </summary>
    public List<int> ColumnIDList { get; private set; }

    public TableSettingsRemoveColumnsEventArgs()
    {
      ColumnIDList = new List<int>();
    }

    /// <summary>
    /// Records only the column's ID, not the column itself; a null Column throws
    /// NullReferenceException.
    /// </summary>
    public void AddColumn(DataColumn Column)
    {
      ColumnIDList.Add(Column.ID);
    }
  }

  public class XGraphicCollectionXGraphicEventArgs : EventArgs
  {
    public XGraphic Graphic { get; set; }

    public XGraphicCollectionXGraphicEventArgs(XGraphic Graphic)
    {
      this.Graphic = Graphic;
    }
  }

  public class XShapeFileZoomToExtentEventArgs : EventArgs
  {
    public ESRI.ArcGIS.Client.Geometry.Envelope Extent { get; set; }

    public XShapeFileZoomToExtentEventArgs(ESRI.ArcGIS.Client.Geometry.Envelope Extent)
    {
      this.Extent = Extent;
    }
  }
}
