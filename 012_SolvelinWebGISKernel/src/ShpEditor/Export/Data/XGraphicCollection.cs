/*
 * Keeps a set of attribute-table rows together with the map graphics drawn for them, and routes
 * each row's select, zoom and selection-changed events to collection-level handling. Rows come
 * from a shapefile's features, from existing map graphics, or as clones of other rows. Each new
 * row gets the shared property-name-to-column map built by CreateOrUpdateValuePropertyConverter.
 * Removed rows stay in a deleted list until ClearDeletedGraphics, and FindGraphic locates rows by
 * their map graphic. Selection without Shift is exclusive; zoom requests and selection changes go
 * out through callbacks the owner sets.
 */
using Solvelin.WebGIS.Kernel.GService.NTS;
using Solvelin.WebGIS.Kernel.ShpEditor.Events;
using Solvelin.WebGIS.Kernel.ShpEditor.Import;
using Solvelin.WebGIS.Kernel.ShpEditor.Support;
using Solvelin.WPFTools;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Symbols;

using NetTopologySuite.Features;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Solvelin.WebGIS.Kernel.ShpEditor.Export.Data
{
    public class XGraphicCollection : ViewModelBase
    {
        #region "  Properties  "
        /// <summary>
        /// Called with the row to zoom to, and only while ZoomEnabled is true.
        /// </summary>
        internal Action<XGraphicCollectionXGraphicEventArgs> ZoomToSelectedCallback { get; set; }
        /// <summary>
        /// Called with the row each time one of the rows' map graphics changes its Selected state.
        /// </summary>
        internal Action<XGraphicCollectionXGraphicEventArgs> GraphicsSelectionChangedCallback { get; set; }
        
        private ObservableCollection<XGraphic> _Graphics = new ObservableCollection<XGraphic>();
        public ObservableCollection<XGraphic> Graphics { get { return _Graphics; } set { _Graphics = value; NotifyPropertyChanged("Graphics"); } }

        private GraphicCollection _MapGraphics = new GraphicCollection();
        public GraphicCollection MapGraphics { get { return _MapGraphics; } set { _MapGraphics = value; } }

        /// <summary>
        /// Null until CreateOrUpdateValuePropertyConverter runs, so rows added before then get a
        /// null Converter.
        /// </summary>
        internal Dictionary<string, int> ValuePropertyConverter { get; private set; }

        private bool _ZoomEnabled = false;
        public bool ZoomEnabled { get { return _ZoomEnabled; } set { _ZoomEnabled = value; NotifyPropertyChanged("ZoomEnabled"); } }

        private XGraphic _SelectedItem = null;
        public XGraphic SelectedItem
        {
            get { return _SelectedItem; }
            set { _SelectedItem = value; NotifyPropertyChanged("SelectedItem"); }
        }
        /// <summary>
        /// Passed to SymbolProvider.GetFixedSymbol to pick the symbol given to new rows.
        /// </summary>
        private int _AppShpType = 0;
        #endregion

        #region "  Constructor  "
        public XGraphicCollection(int AppShpType)
        {
            _AppShpType = AppShpType;
        }
        
        #endregion

        #region "  Add Graphics  "
        /// <summary>
        /// Adds one row per shapefile feature; each row's newly made map graphic is also added to
        /// MapGraphics.
        /// </summary>
        public void Load(ShapeFile SHP, XColumnCollection CollumnCollection)
        {
            foreach (var f in SHP.Features)
            {
                AddGraphic(f, CollumnCollection);
            }
        }

        /// <summary>
        /// Wraps each given graphic, then replaces the row's map graphic with a new one that has
        /// the same geometry and a symbol from SymbolProvider.GetSymbol. Only the new graphic goes
        /// into MapGraphics. Because the MapGraphic setter detaches the row from the input graphic,
        /// selection is tracked on the new one. The rows keep the Insert mode that AddGraphic set.
        /// </summary>
        public void Load(IList<Graphic> Graphics, XColumnCollection CollumnCollection)
        {
            foreach (var g in Graphics)
            {
                var xG = AddGraphic(g, CollumnCollection);
                var symG = new Graphic();
                symG.Geometry = xG.Geometry;
                symG.Symbol = SymbolProvider.GetSymbol(symG.Geometry);
                MapGraphics.Add(symG);
                xG.MapGraphic = symG;
            }
        }

        /// <summary>
        /// Rows from a feature keep RowEditMode Default, and their freshly made map graphic is
        /// added to MapGraphics.
        /// </summary>
        public XGraphic AddGraphic(Feature Record, XColumnCollection CollumnCollection)
        {
            var G = new XGraphic(Record, CollumnCollection, SymbolProvider.GetFixedSymbol(_AppShpType));
            G.Converter = ValuePropertyConverter;
            Graphics.Add(G);
            this.MapGraphics.Add(G.MapGraphic);
            SetEvents(G, true);
            return G;
        }

        /// <summary>
        /// The passed graphic becomes the row's map graphic and is not added to MapGraphics. Its
        /// symbol is overwritten with the fixed symbol for the shape type, and the row is marked
        /// Insert.
        /// </summary>
        public XGraphic AddGraphic(Graphic Gr, XColumnCollection CollumnCollection)
        {
            var G = new XGraphic(Gr, CollumnCollection, SymbolProvider.GetFixedSymbol(_AppShpType));
            G.RowEditMode = XGraphicEditModeEnum.Insert;
            G.Converter = ValuePropertyConverter;
            Graphics.Add(G);
            G.MapGraphic.Symbol = G.Symbol;
            SetEvents(G, true);
            return G;
        }

        /// <summary>
        /// Adds a copy of an existing row bound to another graphic: attribute values come from XGr
        /// and the geometry from Gr. The row is marked Update, Gr takes XGr's symbol, and Gr is not
        /// added to MapGraphics.
        /// </summary>
        public XGraphic AddGraphic(XGraphic XGr, Graphic Gr)
        {
            var G = XGr.Clone();
            G.Geometry = Gr.Geometry;
            G.MapGraphic = Gr;
            G.RowEditMode = XGraphicEditModeEnum.Update;
            Graphics.Add(G);
            G.MapGraphic.Symbol = XGr.Symbol;
            SetEvents(G, true);
            return G;
        }
    
        #endregion
        #region "   Events   "

        /// <summary>
        /// Removes the handlers before optionally re-adding them, so repeated calls never
        /// double-subscribe and a call with Attach false fully detaches.
        /// </summary>
        void SetEvents(XGraphic G, bool Attach)
        {
            G.OnTrySelect       -= XGraphic_OnTrySelect;
            G.OnTryZoomTo       -= XGraphic_OnTryZoomTo;
            G.SelectionChanged  -= XGraphic_SelectionChanged;

            if (Attach)
            {
                G.OnTrySelect       += XGraphic_OnTrySelect;
                G.OnTryZoomTo       += XGraphic_OnTryZoomTo;
                G.SelectionChanged  += XGraphic_SelectionChanged;
            }
        }

        /// <summary>
        /// Without Shift, every other row is deselected first, which makes the selection exclusive;
        /// with Shift, the row joins the current selection. SelectedItem is not changed here.
        /// </summary>
        void XGraphic_OnTrySelect(object sender, EventArgs e)
        {
            var XGr = (XGraphic)sender;
            /*  Launch unselect process     */
            if((Keyboard.Modifiers & ModifierKeys.Shift) == 0)
            {
                foreach (var G in this.Graphics)
                {
                    if (G != sender) { G.Select(false); }
                }
            }
            XGr.Select(true);
        }

        void XGraphic_OnTryZoomTo(object sender, EventArgs e)
        {
            var XGr = (XGraphic)sender;
            if(ZoomEnabled && ZoomToSelectedCallback != null)
            {
                ZoomToSelectedCallback(new XGraphicCollectionXGraphicEventArgs(XGr));
            }
        }

        void XGraphic_SelectionChanged(object sender, EventArgs e)
        {
            if(GraphicsSelectionChangedCallback != null)
            {
                GraphicsSelectionChangedCallback(new XGraphicCollectionXGraphicEventArgs((XGraphic)sender));
            }
        }

        #endregion

        #region "   Selection   "
        /// <summary>
        /// Clears SelectedItem and deselects every row's map graphic. Rows whose graphic reports
        /// the change still raise SelectionChanged and reach GraphicsSelectionChangedCallback.
        /// </summary>
        public void ClearSelection()
        {
            this.SelectedItem = null;
            foreach(var XGr in Graphics)
            {
                XGr.Select(false);
            }
        }


        #endregion
        #region "   Edit   "
        
        /// <summary>
        /// For a graphic with no active row, FindGraphic returns null, and the overload below then
        /// does nothing because Contains(null) is false.
        /// </summary>
        public void RemoveGraphic(Graphic Graphic)
        {
            RemoveGraphic(FindGraphic(Graphic));
        }

        /// <summary>
        /// Moves the row to DeletedGraphics and detaches its collection events; its map graphic
        /// stays in MapGraphics.
        /// </summary>
        public void RemoveGraphic(XGraphic Graphic)
        {
            if (this.Graphics.Contains(Graphic))
            {
                this.Graphics.Remove(Graphic);
                DeletedGraphics.Add(Graphic);
                SetEvents(Graphic, false);
            }
        }

        private List<XGraphic> DeletedGraphics = new List<XGraphic>();

        internal XGraphic FindGraphic(Graphic Graphic)
        {
            return FindGraphic(Graphic, false);
        }
        /// <summary>
        /// Matches by reference on MapGraphic and returns the first active row. Only when
        /// IncludeDeleted is true and no active row matches does it search the deleted rows.
        /// Returns null when nothing matches.
        /// </summary>
        internal XGraphic FindGraphic(Graphic Graphic, bool IncludeDeleted)
        {
            XGraphic R = null;
            foreach (var XGr in Graphics)
            {
                if(XGr.MapGraphic == Graphic)
                {
                    R = XGr;
                    break;
                }
            }
            if(R == null)
            {
                if (IncludeDeleted)
                {
                    foreach(var XGr in DeletedGraphics)
                    {
                        if (XGr.MapGraphic == Graphic)
                        {
                            R = XGr;
                            break;
                        }
                    }
                }
            }
            return R;
        }

        /// <summary>
        /// After this, removed rows can no longer be found through FindGraphic with IncludeDeleted.
        /// </summary>
        internal void ClearDeletedGraphics()
        {
            DeletedGraphics.Clear();
        }
        #endregion
        #region "   Column   "
        internal void CreateOrUpdateValuePropertyConverter(XColumnCollection ColumnCollection)
        {
            ValuePropertyConverter = DataAdapter.LinkFieldsToProperties(ColumnCollection);
        }

        /// <summary>
        /// Adds an empty value under ID to every row; Dictionary.Add throws if a row already has
        /// that ID. Each row is also handed the current ValuePropertyConverter, because rows hold
        /// their own reference to it. The new empty values read back as NaN or null.
        /// </summary>
        internal void AddColumn(int ID)
        {
            foreach (var XGr in this.Graphics)
            {
                XGr.Attributes.Add(ID, new XAttribute(null));
                XGr.Converter = ValuePropertyConverter;
            }
        }

        /// <summary>
        /// Removing an ID that a row lacks leaves that row unchanged, and every row again receives
        /// the current ValuePropertyConverter reference.
        /// </summary>
        internal void DeleteColumn(int ID)
        {
            foreach (var XGr in this.Graphics)
            {
                XGr.Attributes.Remove(ID);
                XGr.Converter = ValuePropertyConverter;
            }
        }
        #endregion
        
    }
}
