/*
 * Wraps one editable attribute-table row: a geometry, a symbol, string attribute values keyed by
 * column ID, and a linked map Graphic whose Selected state it mirrors. A row is built either from
 * a NetTopologySuite Feature, which gets a freshly made map graphic, or from an existing map
 * Graphic, which is reused as is. Selection goes round the map graphic: Select sets its Selected
 * flag, and the graphic's PropertyChanged notification then updates RowSelectMode and raises
 * SelectionChanged. The N1–N50 and S1–S50 properties read and write columns by fixed name through
 * Converter, a property-name-to-column-ID map the owning collection assigns.
 */
using Solvelin.WebGIS.Kernel.GService.NTS;
using Solvelin.WebGIS.Kernel.ShpEditor.Import;
using Solvelin.WebGIS.Kernel.ShpEditor.Support;
using Solvelin.WPFTools;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Symbols;
using NetTopologySuite.Features;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
namespace Solvelin.WebGIS.Kernel.ShpEditor.Export.Data
{
    public class XGraphic : ViewModelBase
    {
        #region "  Events  "
        /// <summary>
        /// Raised only by TrySelect; the row changes no state itself and leaves it to the
        /// subscriber, the owning collection's handler, to decide which rows get selected.
        /// </summary>
        public event EventHandler OnTrySelect;
        public event EventHandler OnTryZoomTo;
        /// <summary>
        /// Raised after RowSelectMode has been refreshed, each time the linked map graphic reports
        /// a change to its Selected property.
        /// </summary>
        public event EventHandler SelectionChanged;
        #endregion
        #region "  Properties   "
        /// <summary>
        /// Set from the source at construction; this class never pushes later changes of this
        /// property to MapGraphic.
        /// </summary>
        public Geometry Geometry { get; set; }
        private Graphic _MapGraphic = null;
        /// <summary>
        /// Setting this moves the PropertyChanged subscription from the previous graphic to the new
        /// one, so selection changes on a replaced graphic no longer reach this row.
        /// </summary>
        public Graphic MapGraphic
        {
            get { return _MapGraphic; }
            set 
            {
                //  remove events from old graphic
                if (_MapGraphic != null) { SetEventsForGraphic(_MapGraphic, false); }
                _MapGraphic = value;
                //  assign events
                SetEventsForGraphic(_MapGraphic, true);
            }
        }
        
        
        /// <summary>
        /// Column ID to value. The constructors add one entry per attribute or column, and the
        /// collection's AddColumn and DeleteColumn keep the entries in step with the column set.
        /// Values are held as strings whatever the column type.
        /// </summary>
        public IDictionary<int, XAttribute> Attributes { get; internal set;  }

        public Symbol Symbol { get; set; }
        private XGraphicSelectionMode _RowSelectMode = XGraphicSelectionMode.Default;
        /// <summary>
        /// Derived state that RefreshSelectionMode sets from MapGraphic.Selected; each set raises
        /// PropertyChanged so bindings update.
        /// </summary>
        public XGraphicSelectionMode RowSelectMode
        {
            get { return _RowSelectMode; }
            set { _RowSelectMode = value; NotifyPropertyChanged("RowSelectMode"); }
        }

        private XGraphicEditModeEnum _RowEditMode = XGraphicEditModeEnum.Default;
        /// <summary>
        /// Set by the owning collection: Insert for rows that wrap an added graphic and Update for
        /// rows cloned from an existing row. Rows built from a Feature keep Default.
        /// </summary>
        public XGraphicEditModeEnum RowEditMode
        {
            get { return _RowEditMode; }
            set { _RowEditMode = value; NotifyPropertyChanged("RowEditMode");  }
        }

        /// <summary>
        /// Maps a property name such as "N3" or "S7" to a column ID in Attributes. The collection
        /// hands the same instance to its rows, and clones share it. For a name missing from it,
        /// the N and S getters return NaN or null and their setters do nothing.
        /// </summary>
        internal Dictionary<string, int> Converter { get; set; }
        #endregion
        #region "  Constructor   "
        public XGraphic()
        {
        }

        /// <summary>
        /// Builds a row from a shapefile feature. Each feature attribute is turned into a string
        /// and stored under the ID of the column whose name matches it. A new map graphic is then
        /// made with the same geometry and symbol.
        /// </summary>
        public XGraphic(Feature Record, XColumnCollection ColumnCollection, Symbol Symbol)
        {
            var gr = Record.ToGraphic();
            if (gr.Geometry is Polygon)
            {
                // Polygon geometry is replaced by the result of NTSGeometryHelper.BuildPolygon
                // before it is stored, so both Geometry and the map graphic use the rebuilt
                // polygon.
                gr.Geometry = NTSGeometryHelper.BuildPolygon((Polygon)gr.Geometry);
            }
            this.Geometry = gr.Geometry;
            this.Symbol = Symbol;
            this.Attributes = new Dictionary<int, XAttribute>();

            string gval;
            foreach (var kv in gr.Attributes)
            {
                // Null becomes an empty string, which GetValueAsDouble later reads back as NaN.
                if (kv.Value == null) { gval = ""; }
                else if (kv.Value is DateTime)
                {
                    // Dates are written with the current culture's short date pattern, so the
                    // stored text depends on the culture of the running thread.
                    gval = ((DateTime)kv.Value).ToShortDateString();
                }
                else if (kv.Value is double)
                {
                    // Doubles use the invariant culture, e.g. 1234.5 becomes "1234.5". That is the
                    // same '.' decimal separator as the en-US culture GetValueAsDouble parses
                    // with.
                    gval = ((double)kv.Value).ToString(CultureInfo.InvariantCulture).Trim();
                }
                else
                {
                    gval = kv.Value.ToString().Trim();
                }
                // The column is looked up by the attribute's name. Two attributes that resolve to
                // the same column ID make Dictionary.Add throw.
                Attributes.Add(ColumnCollection.FindColumn(kv.Key).ID, new XAttribute(gval));                 
            }

            //  preprare MapGraphics
            var mgr = new Graphic();
            mgr.Geometry = this.Geometry;
            mgr.Symbol = this.Symbol;
            // Assigned through the property so the Selected subscription is attached.
            MapGraphic = mgr;
        }

        /// <summary>
        /// Builds a row around an existing map graphic, which becomes MapGraphic directly instead
        /// of being copied. The loop follows the column collection and reads each column's value
        /// from the graphic by column name. Unlike the Feature constructor, values are not trimmed
        /// and dates get no special formatting.
        /// </summary>
        public XGraphic(Graphic Gr, XColumnCollection ColumnCollection, Symbol Symbol)
        {
            this.Geometry = Gr.Geometry;
            this.Symbol = Symbol;
            this.Attributes = new Dictionary<int, XAttribute>();
            MapGraphic = Gr;

            string gval;
            foreach(DataColumn dc in ColumnCollection.Columns)
            {
                // Null gives an empty string, and doubles are written with the invariant culture
                // (e.g. 0.25 becomes "0.25"). Anything else uses its own ToString.
                gval = (Gr.Attributes[dc.Name] == null) ? string.Empty : (Gr.Attributes[dc.Name] is double) ? ((double)Gr.Attributes[dc.Name]).ToString(CultureInfo.InvariantCulture) : Gr.Attributes[dc.Name].ToString();
                Attributes.Add(dc.ID, new XAttribute(gval));
            }
        }
        #endregion
        #region "  Events   "
        /// <summary>
        /// Always unsubscribes first, so calling it with Attach true on a graphic that is already
        /// attached still leaves exactly one handler.
        /// </summary>
        void SetEventsForGraphic(Graphic G, bool Attach)
        {
            G.PropertyChanged -= G_PropertyChanged;
            if (Attach) { G.PropertyChanged += G_PropertyChanged; }
        }

        void G_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var g = (Graphic)sender;
            // Only a Selected change is handled, and the property name is compared without regard
            // to case.
            if (e.PropertyName.Equals("Selected", StringComparison.InvariantCultureIgnoreCase))
            {
                // Refreshed before SelectionChanged fires, so handlers already see the new
                // RowSelectMode.
                RefreshSelectionMode();
                if(SelectionChanged != null) { SelectionChanged(this, null); }
            }
        }
        #endregion
        #region "   Selection   "
        /// <summary>
        /// Asks subscribers to select this row; nothing changes unless a handler calls Select.
        /// </summary>
        public void TrySelect()
        {
            if (OnTrySelect != null) { OnTrySelect(this, null); }
        }

        public void TryZoomTo()
        {
            if (OnTryZoomTo != null) { OnTryZoomTo(this, null); }
        }

        /// <summary>
        /// Only sets the map graphic's flag. RowSelectMode and SelectionChanged follow through
        /// G_PropertyChanged once the graphic raises its notification.
        /// </summary>
        internal void Select(bool IsSelected)
        {
            MapGraphic.Selected = IsSelected;
        }

        private void RefreshSelectionMode()
        {
            if(MapGraphic.Selected)
            {
                RowSelectMode = XGraphicSelectionMode.Selected;
            }
            else
            {
                RowSelectMode = XGraphicSelectionMode.Default;
            }
        }

        #endregion

        #region "   Edit   "
        /// <summary>
        /// Makes a new row with copied attribute values and a geometry from Geometry.Clone. It
        /// shares Symbol and Converter with this row. The clone has no MapGraphic and no event
        /// wiring until a caller links one, as the collection's AddGraphic(XGraphic, Graphic) does,
        /// and its RowEditMode starts at Default.
        /// </summary>
        public XGraphic Clone()
        {
            var Cloned = new XGraphic();
            Cloned.Geometry = Geometry.Clone(Geometry);
            Cloned.Symbol = Symbol;
            Cloned.Attributes = new Dictionary<int, XAttribute>();
            Cloned.Converter = this.Converter;
            foreach(KeyValuePair<int, XAttribute> kv in this.Attributes)
            {
                // New XAttribute objects carry the same strings, so setting a value on the clone
                // leaves this row's attributes untouched.
                Cloned.Attributes.Add(kv.Key, new XAttribute(kv.Value.Value));
            }
            return Cloned;
        }


        #endregion

        #region "  Get/Set Value"

        /// <summary>
        /// Reads the column linked to Key and parses it with the en-US culture. Returns NaN when
        /// Key has no linked column or the stored text is null, empty or whitespace. For example,
        /// "12.5" gives 12.5 and "" gives NaN.
        /// </summary>
        private double GetValueAsDouble(string Key)
        {
            double R = double.NaN;
            try
            {
                if (Converter.ContainsKey(Key))
                {
                    var SVal = Attributes[Converter[Key]].Value;
                    if (!string.IsNullOrWhiteSpace(SVal))
                    {
                        R = Convert.ToDouble(Attributes[Converter[Key]].Value, _Culture);
                    }
                }
            }
            catch (InvalidCastException)
            {
            }
            return R;
        }

        /// <summary>
        /// The en-US culture is used both to parse numbers in GetValueAsDouble and to format them
        /// in SetValue, so a number written and read back keeps '.' as its decimal separator.
        /// </summary>
        private CultureInfo _Culture = new CultureInfo("en-US");
        /// <summary>
        /// Returns the linked column's text. It returns null when Key is not linked, when the
        /// stored value is null, or when any exception is thrown during the lookup.
        /// </summary>
        private string GetValueAsString(string Key)
        {
            string R = null;
            try
            {
                if (Converter.ContainsKey(Key))
                {
                    var A = Attributes[Converter[Key]];
                    if(A.Value != null)
                    {
                        R = A.Value.ToString();
                    }
                }
            }
            catch (Exception)
            {
            }
            return R;
        }


        /// <summary>
        /// Writes into the column linked to Key and does nothing for an unlinked key. Doubles are
        /// formatted with en-US, e.g. 3.25 is stored as "3.25". Null is stored as an empty string,
        /// and any other value uses ToString. No property-change notification is raised from here.
        /// </summary>
        private void SetValue(string Key, object Value)
        {
            if (Converter.ContainsKey(Key))
            {
                string V = "";
                if (Value is double)
                {
                    V = ((double)Value).ToString(_Culture);
                }
                else
                {
                    V = (Value == null) ? "" : Value.ToString();
                }
                // The existing XAttribute for the mapped ID is updated in place, so the row must
                // already hold an entry for that column.
                Attributes[Converter[Key]].Value = V;
            }
        }
        #endregion
        #region "   N1 - N50   "
        /// <summary>
        /// Numeric column accessors: each getter reads the column linked to its own name as a
        /// double, giving NaN when it is unlinked or empty, and each setter writes through
        /// SetValue.
        /// </summary>
        public double N1 { get { return GetValueAsDouble("N1"); } set { SetValue("N1", value); } }
        public double N2 { get { return GetValueAsDouble("N2"); } set { SetValue("N2", value); } }
        public double N3 { get { return GetValueAsDouble("N3"); } set { SetValue("N3", value); } }
        public double N4 { get { return GetValueAsDouble("N4"); } set { SetValue("N4", value); } }
        public double N5 { get { return GetValueAsDouble("N5"); } set { SetValue("N5", value); } }
        public double N6 { get { return GetValueAsDouble("N6"); } set { SetValue("N6", value); } }
        public double N7 { get { return GetValueAsDouble("N7"); } set { SetValue("N7", value); } }
        public double N8 { get { return GetValueAsDouble("N8"); } set { SetValue("N8", value); } }
        public double N9 { get { return GetValueAsDouble("N9"); } set { SetValue("N9", value); } }
        public double N10 { get { return GetValueAsDouble("N10"); } set { SetValue("N10", value); } }
        public double N11 { get { return GetValueAsDouble("N11"); } set { SetValue("N11", value); } }
        public double N12 { get { return GetValueAsDouble("N12"); } set { SetValue("N12", value); } }
        public double N13 { get { return GetValueAsDouble("N13"); } set { SetValue("N13", value); } }
        public double N14 { get { return GetValueAsDouble("N14"); } set { SetValue("N14", value); } }
        public double N15 { get { return GetValueAsDouble("N15"); } set { SetValue("N15", value); } }
        public double N16 { get { return GetValueAsDouble("N16"); } set { SetValue("N16", value); } }
        public double N17 { get { return GetValueAsDouble("N17"); } set { SetValue("N17", value); } }
        public double N18 { get { return GetValueAsDouble("N18"); } set { SetValue("N18", value); } }
        public double N19 { get { return GetValueAsDouble("N19"); } set { SetValue("N19", value); } }
        public double N20 { get { return GetValueAsDouble("N20"); } set { SetValue("N20", value); } }
        public double N21 { get { return GetValueAsDouble("N21"); } set { SetValue("N21", value); } }
        public double N22 { get { return GetValueAsDouble("N22"); } set { SetValue("N22", value); } }
        public double N23 { get { return GetValueAsDouble("N23"); } set { SetValue("N23", value); } }
        public double N24 { get { return GetValueAsDouble("N24"); } set { SetValue("N24", value); } }
        public double N25 { get { return GetValueAsDouble("N25"); } set { SetValue("N25", value); } }
        public double N26 { get { return GetValueAsDouble("N26"); } set { SetValue("N26", value); } }
        public double N27 { get { return GetValueAsDouble("N27"); } set { SetValue("N27", value); } }
        public double N28 { get { return GetValueAsDouble("N28"); } set { SetValue("N28", value); } }
        public double N29 { get { return GetValueAsDouble("N29"); } set { SetValue("N29", value); } }
        public double N30 { get { return GetValueAsDouble("N30"); } set { SetValue("N30", value); } }
        public double N31 { get { return GetValueAsDouble("N31"); } set { SetValue("N31", value); } }
        public double N32 { get { return GetValueAsDouble("N32"); } set { SetValue("N32", value); } }
        public double N33 { get { return GetValueAsDouble("N33"); } set { SetValue("N33", value); } }
        public double N34 { get { return GetValueAsDouble("N34"); } set { SetValue("N34", value); } }
        public double N35 { get { return GetValueAsDouble("N35"); } set { SetValue("N35", value); } }
        public double N36 { get { return GetValueAsDouble("N36"); } set { SetValue("N36", value); } }
        public double N37 { get { return GetValueAsDouble("N37"); } set { SetValue("N37", value); } }
        public double N38 { get { return GetValueAsDouble("N38"); } set { SetValue("N38", value); } }
        public double N39 { get { return GetValueAsDouble("N39"); } set { SetValue("N39", value); } }
        public double N40 { get { return GetValueAsDouble("N40"); } set { SetValue("N40", value); } }
        public double N41 { get { return GetValueAsDouble("N41"); } set { SetValue("N41", value); } }
        public double N42 { get { return GetValueAsDouble("N42"); } set { SetValue("N42", value); } }
        public double N43 { get { return GetValueAsDouble("N43"); } set { SetValue("N43", value); } }
        public double N44 { get { return GetValueAsDouble("N44"); } set { SetValue("N44", value); } }
        public double N45 { get { return GetValueAsDouble("N45"); } set { SetValue("N45", value); } }
        public double N46 { get { return GetValueAsDouble("N46"); } set { SetValue("N46", value); } }
        public double N47 { get { return GetValueAsDouble("N47"); } set { SetValue("N47", value); } }
        public double N48 { get { return GetValueAsDouble("N48"); } set { SetValue("N48", value); } }
        public double N49 { get { return GetValueAsDouble("N49"); } set { SetValue("N49", value); } }
        public double N50 { get { return GetValueAsDouble("N50"); } set { SetValue("N50", value); } }
        #endregion
        #region "   S1 - S50   "
        /// <summary>
        /// Text column accessors: each getter returns the linked column's string, or null when it
        /// is unlinked or its value is null. Each setter writes through SetValue, which stores null
        /// as an empty string.
        /// </summary>
        public string S1 { get { return GetValueAsString("S1"); } set { SetValue("S1", value); } }
        public string S2 { get { return GetValueAsString("S2"); } set { SetValue("S2", value); } }
        public string S3 { get { return GetValueAsString("S3"); } set { SetValue("S3", value); } }
        public string S4 { get { return GetValueAsString("S4"); } set { SetValue("S4", value); } }
        public string S5 { get { return GetValueAsString("S5"); } set { SetValue("S5", value); } }
        public string S6 { get { return GetValueAsString("S6"); } set { SetValue("S6", value); } }
        public string S7 { get { return GetValueAsString("S7"); } set { SetValue("S7", value); } }
        public string S8 { get { return GetValueAsString("S8"); } set { SetValue("S8", value); } }
        public string S9 { get { return GetValueAsString("S9"); } set { SetValue("S9", value); } }
        public string S10 { get { return GetValueAsString("S10"); } set { SetValue("S10", value); } }
        public string S11 { get { return GetValueAsString("S11"); } set { SetValue("S11", value); } }
        public string S12 { get { return GetValueAsString("S12"); } set { SetValue("S12", value); } }
        public string S13 { get { return GetValueAsString("S13"); } set { SetValue("S13", value); } }
        public string S14 { get { return GetValueAsString("S14"); } set { SetValue("S14", value); } }
        public string S15 { get { return GetValueAsString("S15"); } set { SetValue("S15", value); } }
        public string S16 { get { return GetValueAsString("S16"); } set { SetValue("S16", value); } }
        public string S17 { get { return GetValueAsString("S17"); } set { SetValue("S17", value); } }
        public string S18 { get { return GetValueAsString("S18"); } set { SetValue("S18", value); } }
        public string S19 { get { return GetValueAsString("S19"); } set { SetValue("S19", value); } }
        public string S20 { get { return GetValueAsString("S20"); } set { SetValue("S20", value); } }
        public string S21 { get { return GetValueAsString("S21"); } set { SetValue("S21", value); } }
        public string S22 { get { return GetValueAsString("S22"); } set { SetValue("S22", value); } }
        public string S23 { get { return GetValueAsString("S23"); } set { SetValue("S23", value); } }
        public string S24 { get { return GetValueAsString("S24"); } set { SetValue("S24", value); } }
        public string S25 { get { return GetValueAsString("S25"); } set { SetValue("S25", value); } }
        public string S26 { get { return GetValueAsString("S26"); } set { SetValue("S26", value); } }
        public string S27 { get { return GetValueAsString("S27"); } set { SetValue("S27", value); } }
        public string S28 { get { return GetValueAsString("S28"); } set { SetValue("S28", value); } }
        public string S29 { get { return GetValueAsString("S29"); } set { SetValue("S29", value); } }
        public string S30 { get { return GetValueAsString("S30"); } set { SetValue("S30", value); } }
        public string S31 { get { return GetValueAsString("S31"); } set { SetValue("S31", value); } }
        public string S32 { get { return GetValueAsString("S32"); } set { SetValue("S32", value); } }
        public string S33 { get { return GetValueAsString("S33"); } set { SetValue("S33", value); } }
        public string S34 { get { return GetValueAsString("S34"); } set { SetValue("S34", value); } }
        public string S35 { get { return GetValueAsString("S35"); } set { SetValue("S35", value); } }
        public string S36 { get { return GetValueAsString("S36"); } set { SetValue("S36", value); } }
        public string S37 { get { return GetValueAsString("S37"); } set { SetValue("S37", value); } }
        public string S38 { get { return GetValueAsString("S38"); } set { SetValue("S38", value); } }
        public string S39 { get { return GetValueAsString("S39"); } set { SetValue("S39", value); } }
        public string S40 { get { return GetValueAsString("S40"); } set { SetValue("S40", value); } }
        public string S41 { get { return GetValueAsString("S41"); } set { SetValue("S41", value); } }
        public string S42 { get { return GetValueAsString("S42"); } set { SetValue("S42", value); } }
        public string S43 { get { return GetValueAsString("S43"); } set { SetValue("S43", value); } }
        public string S44 { get { return GetValueAsString("S44"); } set { SetValue("S44", value); } }
        public string S45 { get { return GetValueAsString("S45"); } set { SetValue("S45", value); } }
        public string S46 { get { return GetValueAsString("S46"); } set { SetValue("S46", value); } }
        public string S47 { get { return GetValueAsString("S47"); } set { SetValue("S47", value); } }
        public string S48 { get { return GetValueAsString("S48"); } set { SetValue("S48", value); } }
        public string S49 { get { return GetValueAsString("S49"); } set { SetValue("S49", value); } }
        public string S50 { get { return GetValueAsString("S50"); } set { SetValue("S50", value); } }
        #endregion
        
    }
}
