/*
 * Holds the view model of one shapefile layer: its name and location, its attribute columns, the
 * XGraphicCollection of its features and the grid control that shows their attributes. Either
 * constructor first runs BasicSettings, which creates the graphic collection and subscribes to its
 * selection and zoom callbacks. It then fills the columns, builds the value converter from them,
 * loads the graphics and binds the grid. Column edits, map selection and grid selection are kept
 * in step through these shared objects. Zoom, selection and edit-mode changes reach the owner only
 * through the optional callback properties.
 */
using Solvelin.WebGIS.Kernel.ShpEditor.Events;
using Solvelin.WebGIS.Kernel.ShpEditor.Import;
using Solvelin.WebGIS.Kernel.ShpEditor.Support;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using System;
using System.Linq;
using System.Windows.Shapes;
using System.Collections.Generic;
using Solvelin.WebGIS.Kernel.ShpEditor.UC;

namespace Solvelin.WebGIS.Kernel.ShpEditor.Export.Data
{
    public class XShapeFile : Solvelin.WPFTools.ViewModelBase
    {
        /// <summary>
        /// Backing fields; the setters of the public properties raise change notifications so that
        /// bindings refresh.
        /// </summary>
        private Shape _ShapePreview;
        private XGraphicCollection _XGraphics;
        private AttributeEditorGridControl _AttributePresenter = new AttributeEditorGridControl();        
        /// <summary>
        /// A new layer starts read-only until the StartEditing command runs.
        /// </summary>
        private bool _IsReadOnly = true;

        /// <summary>
        /// Set by the owning code; every call checks for null first, so any of these callbacks may
        /// be left unset.
        /// </summary>
        internal Action<XShapeFileZoomToExtentEventArgs> ZoomToExtentCallback { get; set; }
        internal Action<XGraphicCollectionXGraphicEventArgs> GraphicsSelectionChangedCallback { get; set; }
        internal Action<XShapeFile> StartEditingCallback { get; set; }
        internal Action<XShapeFile> StopEditingCallback { get; set; }

        public string ID { get; private set; }
        public string Name { get; internal set; }
        public string FileName { get; internal set; }
        public string Folder { get; internal set; }
        /// <summary>
        /// Column definitions shared by the graphic collection's value converter and the attribute
        /// grid; they must be updated together.
        /// </summary>
        public XColumnCollection ColumnCollection { get; private set; }
        public int ShapeType { get; private set; }
        public System.Windows.Shapes.Shape ShapePreview
        {
            get { return _ShapePreview; }
            set { _ShapePreview = value; RaisePropertyChanged("ShapePreview"); }
        }
        public XGraphicCollection XGraphics
        {
            get { return _XGraphics; }
            private set { _XGraphics = value; NotifyPropertyChanged("XGraphics"); }
        }
        public AttributeEditorGridControl AttributePresenter
        {
            get { return _AttributePresenter; }
            private set { _AttributePresenter = value; NotifyPropertyChanged("AttributePresenter"); }
        }
        public bool IsReadOnly
        {
            get { return _IsReadOnly; }
            internal set { _IsReadOnly = value; NotifyPropertyChanged("IsReadOnly"); }
        }
        /// <summary>
        /// Both extents are recomputed from the current graphics on every read and are not cached.
        /// </summary>
        public Envelope FullExtent { get { return GetExtent(false); } }
        public Envelope SelectionExtent { get { return GetExtent(true); } }
        /// <summary>
        /// Runs the string commands handled by XShapeFileDefault; it can always execute.
        /// </summary>
        public System.Windows.Input.ICommand XShapeFileDefaultCommand { get; set; }
        #region Constructor

        /// <summary>
        /// Builds a layer from a loaded shapefile: Name is the file name without extension, and the
        /// shape type and columns come from the SHP and DBF headers.
        /// </summary>
        internal XShapeFile(ShapeFile SHP, string ID)
        {
            XShapeFileDefaultCommand = new Solvelin.WPFTools.Commands.GeneralCommand(XShapeFileDefault, XShapeFileDefaultCanExecute);
            this.BasicSettings(ID, System.IO.Path.GetFileNameWithoutExtension(SHP.Name), SHP.Name, SHP.Folder, (int)SHP.ShpHeader.ShapeType);
            this.ColumnCollection = new XColumnCollection();            
            foreach (var descriptor in SHP.DbfHeader.Fields)
                this.ColumnCollection.AddColumn(descriptor);
            // The converter is built from the finished column set before the graphics are loaded,
            // and the grid is bound last so it sees both.
            this.XGraphics.CreateOrUpdateValuePropertyConverter(this.ColumnCollection);
            this.XGraphics.Load(SHP, this.ColumnCollection);
            this.SetAttributePresenter();
        }

        /// <summary>
        /// Builds a layer from in-memory graphics with the default column set.
        /// </summary>
        internal XShapeFile(string ShpName, GService.GeometryType GType, IList<Graphic> Graphics, string ID)
            : this(ShpName, GType, Graphics, null, ID) { }

        internal XShapeFile(string ShpName, GService.GeometryType GType, IList<Graphic> Graphics, XColumnCollection cColumns, string ID)
        {
            XShapeFileDefaultCommand = new Solvelin.WPFTools.Commands.GeneralCommand(XShapeFileDefault, XShapeFileDefaultCanExecute);
            // No source folder exists, so Folder is empty and FileName is the name plus ".shp",
            // e.g. "roads" gives "roads.shp".
            this.BasicSettings(ID, ShpName, string.Format("{0}.shp", ShpName), string.Empty, DataAdapter.ParseSHPType(GType));
            if (cColumns == null)
            {
                this.ColumnCollection = new XColumnCollection();
                // Without supplied columns the layer gets a single numeric "ID" column with length
                // 6 and no decimals.
                this.ColumnCollection.AddColumn("ID", DataAdapter.DataValueType.Number, true, 6, 0);
            }
            else
                this.ColumnCollection = cColumns;
            this.XGraphics.CreateOrUpdateValuePropertyConverter(this.ColumnCollection);
            this.XGraphics.Load(Graphics, this.ColumnCollection);
            this.SetAttributePresenter();
        }

        /// <summary>
        /// Common start of both constructors; it must run before any use of XGraphics, because it
        /// creates that collection and sets the preview symbol for the shape type.
        /// </summary>
        private void BasicSettings(string ID, string ShpName, string FileName, string FolderName, int ShapeType)
        {
            this.ID = ID;
            this.Name = ShpName;
            this.FileName = FileName;
            this.Folder = FolderName;
            this.ShapeType = ShapeType;
            this.XGraphics = new XGraphicCollection(ShapeType);
            this.ShapePreview = SymbolProvider.GetShapePreview(ShapeType);
            // Routes the collection's selection and zoom notifications through this object's
            // handlers, which in turn call the owner's callbacks.
            this.XGraphics.GraphicsSelectionChangedCallback = XGraphics_GraphicsSelectionChanged;
            this.XGraphics.ZoomToSelectedCallback = XGraphics_OnZoomToSelected;
        }        
        #endregion

        #region Events

        /// <summary>
        /// Keeps the grid's selected rows in step with the map graphic's Selected flag, adding or
        /// removing the row only when the two differ, so nothing is added twice.
        /// </summary>
        private void XGraphics_GraphicsSelectionChanged(XGraphicCollectionXGraphicEventArgs e)
        {
            if (!e.Graphic.MapGraphic.Selected && this.AttributePresenter.DataPresenter.SelectedItems.Contains(e.Graphic))
                this.AttributePresenter.DataPresenter.SelectedItems.Remove(e.Graphic);
            else if (e.Graphic.MapGraphic.Selected && !this.AttributePresenter.DataPresenter.SelectedItems.Contains(e.Graphic))
                this.AttributePresenter.DataPresenter.SelectedItems.Add(e.Graphic);
            // The selection count label is refreshed on every change, including when no row
            // changed.
            this.RefreshSelectionInfo();
            if (GraphicsSelectionChangedCallback != null)
                this.GraphicsSelectionChangedCallback(e);
        }

        /// <summary>
        /// With neither Ctrl nor Shift held, zooms to the clicked graphic's extent; with either key
        /// held, zooms to the union of all rows currently in Selected mode.
        /// </summary>
        private void XGraphics_OnZoomToSelected(XGraphicCollectionXGraphicEventArgs e)
        {
            Envelope env = new Envelope();
            if ((System.Windows.Input.Keyboard.Modifiers & (System.Windows.Input.ModifierKeys.Control | System.Windows.Input.ModifierKeys.Shift)) == System.Windows.Input.ModifierKeys.None)
                env = e.Graphic.Geometry.Extent;
            else
            {
                foreach (var item in this.XGraphics.Graphics)
                {
                    if (item.RowSelectMode == XGraphicSelectionMode.Selected)
                        env = env.Union(item.Geometry.Extent);
                }
            }

            // The computed envelope is passed on only when the owner has set a zoom callback.
            if (this.ZoomToExtentCallback != null)
                this.ZoomToExtentCallback(new XShapeFileZoomToExtentEventArgs(env));
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Clears the grid, rebuilds its fields from the current converter and columns, and makes
        /// this object the data context of both the control and its inner presenter.
        /// </summary>
        private void SetAttributePresenter()
        {
            this.AttributePresenter.ResetDataGrid();
            this.AttributePresenter.CreateOrUpdateDataGridFields(this.XGraphics.ValuePropertyConverter, this.ColumnCollection);
            this.AttributePresenter.DataContext = this;
            this.AttributePresenter.DataPresenter.DataContext = this;
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Order matters: the column is added, the converter is rebuilt for the new set, each
        /// graphic gets the new column by ID, and the grid fields are rebuilt last from the new
        /// converter.
        /// </summary>
        internal void AddColumn(string Name, DataAdapter.DataValueType DataType, int MaxLength, int DecimalPlaces)
        {
            DataColumn column = this.ColumnCollection.AddColumn(Name, DataType, true, MaxLength, DecimalPlaces);
            this.XGraphics.CreateOrUpdateValuePropertyConverter(this.ColumnCollection);
            this.XGraphics.AddColumn(column.ID);
            this.AttributePresenter.CreateOrUpdateDataGridFields(this.XGraphics.ValuePropertyConverter, this.ColumnCollection);
        }

        /// <summary>
        /// Removes every listed column from the collection first and collects the IDs returned,
        /// then rebuilds the converter once, deletes those columns from the graphics and rebuilds
        /// the grid fields.
        /// </summary>
        internal void RemoveColumns(IList<int> ColumnIDs)
        {
            List<int> RemovedIDs = new List<int>();
            DataColumn column;
            foreach (int ColumnID in ColumnIDs)
            {
                column = this.ColumnCollection.RemoveColumn(ColumnID);
                RemovedIDs.Add(column.ID);
            }
            this.XGraphics.CreateOrUpdateValuePropertyConverter(this.ColumnCollection);
            foreach (var ColumnID in RemovedIDs)
                this.XGraphics.DeleteColumn(ColumnID);
            this.AttributePresenter.CreateOrUpdateDataGridFields(this.XGraphics.ValuePropertyConverter, this.ColumnCollection);
        }
        
        /// <summary>
        /// Passes the name and position straight to the column collection; nothing else is
        /// refreshed here.
        /// </summary>
        internal void CheckColumnPosition(string Name, int Position)
        {
            this.ColumnCollection.CheckColumnPosition(Name, Position);
        }

        /// <summary>
        /// With SelectionOnly, uses the rows in Selected mode, or every graphic when none is
        /// selected, so SelectionExtent equals FullExtent when nothing is selected.
        /// </summary>
        private Envelope GetExtent(bool SelectionOnly)
        {
            IList<XGraphic> XGraphics = null;
            if (SelectionOnly)
            {
                XGraphics = this.XGraphics.Graphics.Where(x => x.RowSelectMode == XGraphicSelectionMode.Selected).ToList();
                if (XGraphics.Count == 0)
                    XGraphics = this.XGraphics.Graphics;
            }
            else
                XGraphics = this.XGraphics.Graphics;
            // Starts from a new Envelope and unions each graphic's extent into it; with no
            // graphics that new Envelope is returned unchanged.
            Envelope env = new Envelope();
            foreach (var item in XGraphics)
                env = env.Union(item.Geometry.Extent);
            return env;
        }

        /// <summary>
        /// Collects every graphic whose geometry intersects the given geometry and compares that
        /// set with the rows already in Selected mode.
        /// </summary>
        internal void SelectByGeometry(Geometry Geometry)
        {
            var SelectedXGraphics = new List<XGraphic>();
            foreach (var item in this.XGraphics.Graphics)
            {
                if (item.Geometry.Intersects(Geometry))
                        SelectedXGraphics.Add(item);
            }

            var OldSelectedXGraphics = this.XGraphics.Graphics.Where(x => x.RowSelectMode == XGraphicSelectionMode.Selected).ToList();
            var analyze = General.ObjectSelectionHelper<XGraphic>.Analyze(SelectedXGraphics, OldSelectedXGraphics);
            // The analysis result decides the change: it may clear the whole selection, then the
            // graphics in XObjects are deselected and those in NewObjects are selected.
            if (analyze.ClearAll)
                this.XGraphics.ClearSelection();
            foreach (var item in analyze.XObjects)
                item.Select(false);
            foreach (var item in analyze.NewObjects)
                item.Select(true);
        }
        
        internal void ClearSelection()
        {
            this.XGraphics.ClearSelection();
        }
        
        /// <summary>
        /// Shows the number of rows in Selected mode as the grid's selection count text.
        /// </summary>
        private void RefreshSelectionInfo()
        {
            this.AttributePresenter.SelectionCountPresenter.Text = this.XGraphics.Graphics.Where(x => (x.RowSelectMode == XGraphicSelectionMode.Selected)).Count().ToString();
        }

        /// <summary>
        /// Stores the color as SymbolProvider's DefaultColor, then recolors the layer preview and
        /// the symbol of every graphic in this layer.
        /// </summary>
        internal void ChangeRendering(System.Windows.Media.Color Color)
        {
            SymbolProvider.DefaultColor = Color;
            SymbolProvider.ChangeShapePreviewColor(this.ShapePreview);
            foreach (var item in this.XGraphics.Graphics)            
                SymbolProvider.ChangeSymbolColor(item.MapGraphic.Symbol);                
        }
        #endregion
        
        /// <summary>
        /// Dispatches on the parameter's text; any other value does nothing. Start and stop editing
        /// switch IsReadOnly before notifying the owner.
        /// </summary>
        private void XShapeFileDefault(object Param)
        {
            switch (Param.ToString())
            {
                case "ClearSelection":
                    this.ClearSelection();
                    break;
                case "StartEditing":
                    this.IsReadOnly = false;
                    if (this.StartEditingCallback != null)
                        this.StartEditingCallback(this);
                    break;
                case "StopEditing":
                    this.IsReadOnly = true;
                    if (this.StopEditingCallback != null)
                        this.StopEditingCallback(this);
                    break;
            }
        }

        /// <summary>
        /// The command is always enabled; invalid parameters are ignored in XShapeFileDefault.
        /// </summary>
        private bool XShapeFileDefaultCanExecute(object Param)
        {
            return true;
        }

    }
}
