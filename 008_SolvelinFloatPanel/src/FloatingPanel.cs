/*
 * Implements an abstract WPF panel that floats on a Canvas and can be dragged by its header,
 * resized from its borders and corners, rolled up, stretched to the main window's content area,
 * made translucent, docked and closed. The constructor wraps PanelLayoutRoot in nested borders and
 * hooks mouse enter and leave on it. While the cursor is over the root, each move classifies its
 * position into an OperatingModeEnum region using derived threshold tables. It then arms either
 * the drag or the resize handler set. Size and position live in two layers: the remembered
 * standard values and the values currently applied, which full mode changes without touching the
 * standard ones.
 */
using System;
using System.Windows.Controls;

using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Solvelin.FloatPanel
{
    /// <summary>
    /// The constructor creates only PanelLayoutRoot. PanelCaptionBar, PanelCaptionDriver, PanelBody
    /// and PanelBodyContent are read in this class but not assigned here, so derived classes must
    /// provide them before rolling, full mode, resizing, the caption toggles or PanelContent are
    /// used.
    /// </summary>
    public abstract class FloatingPanel : UserControl
    {
        #region Enumerations

        /// <summary>
        /// Regions of the panel under the cursor, as looked up in the table from
        /// GetResTypeDefinition. The eight border and corner values select which edges a resize
        /// moves, Header starts a drag, and Center and None do nothing.
        /// </summary>
        protected enum OperatingModeEnum : int
        {
            UpperLeftCorner, UpperRightCorner, BottomRightCorner, BottomLeftCorner, LeftBorder, UpperBorder, RightBorder, BottomBorder, Header, Center, None
        }

        #endregion Enumerations

        #region DeclareDeclareEventHandlers

        /// <summary>
        /// Raised on every resize mouse move that passes the window-edge check, whether or not the
        /// size actually changed; OnPanelResizeEnd is raised on button release.
        /// </summary>
        public event FloatingPanelEventHandler OnPanelResize;
        public event FloatingPanelEventHandler OnPanelResizeEnd;

        /// <summary>
        /// Raised after each drag step has moved the panel; OnPanelDragDropEnd follows on button
        /// release.
        /// </summary>
        public event FloatingPanelEventHandler OnPanelDragDrop;
        public event FloatingPanelEventHandler OnPanelDragDropEnd;

        /// <summary>
        /// The base constructor subscribes the derived This_OnFloatingPanelRoll here; the event is
        /// raised through OnPanelRoll_Invoke.
        /// </summary>
        public event FloatingPanelEventHandler OnPanelRoll;

        public event FloatingPanelEventHandler OnPanelFull;

        /// <summary>
        /// Raised whenever PanelDock runs: on each dock button click and on each real PanelIsDocked
        /// change, with the new state already stored.
        /// </summary>
        public event FloatingPanelEventHandler OnPanelDock;

        /// <summary>
        /// Raised only when the panel goes from open to closed, not when it is reopened.
        /// </summary>
        public event FloatingPanelEventHandler OnPanelClose;

        /// <summary>
        /// Raised after each transparency toggle, in both directions.
        /// </summary>
        public event FloatingPanelEventHandler OnPanelTransparent;

        /// <summary>
        /// Raised by the PanelCaptionBarBackground setter, which includes every rebuild after a
        /// caption colour or orientation change; the inactive and rolled brushes raise nothing.
        /// </summary>
        public event FloatingPanelEventHandler OnPanelCaptionBarBackgroundChanged;
        public event FloatingPanelEventHandler OnPanelInnerBorderBackgroundChanged;

        #endregion

        #region DeclareFields

        protected double _3DBorderSize;
        private double _PanelCaptionBarSize;

        /// <summary>
        /// Lower bounds that TestMinWidth and ValidateHeight apply before they check the content's
        /// own limits.
        /// </summary>
        protected int _MinWidth = 30;
        protected int _MinHeight = 30;

        /// <summary>
        /// Added to the content's width or height in the PanelContent setter to give the panel's
        /// outer size; read through the virtual size delta properties.
        /// </summary>
        private int _HorizontalSizeDelta = 18;
        private int _VerticalSizeDelta = 44;

        protected int _PanelResizeHotSpot = 10;

        /// <summary>
        /// The remembered normal geometry. It is restored when leaving full mode and returned by
        /// PanelPosition and PanelDimensions. The SetAsStandard=false setters that full mode uses
        /// leave it alone.
        /// </summary>
        protected double _StandardWidth;
        protected double _StandardHeight;
        protected double _StandardPositionX;
        protected double _StandardPositionY;

        private Brush _PanelInnerBorderBackground;
        private Brush _PanelInnerBorderInactiveBackground;
        private Brush _PanelCaptionBarBackground;

        private Color _PanelCaptionBarFromColor;
        private Color _PanelCaptionBarToColor;
        private Color _PanelCaptionBarInactiveFromColor;
        private Color _PanelCaptionBarInactiveToColor;
        private Color _PanelCaptionBarRolledFromColor;
        private Color _PanelCaptionBarRolledToColor;

        private PanelCaptionBarColorGradientOrientation _PanelCaptionBarColorGradientOrientation;

        /// <summary>
        /// Region under the cursor from the last layout-root mouse move; Resize_OnMouseMove uses it
        /// to pick which edges to move.
        /// </summary>
        protected OperatingModeEnum _OperatingMode;

        /// <summary>
        /// Opacity used while transparent; its property setter keeps it in [0, 1].
        /// </summary>
        protected Double _PanelTransparencyValue;
        protected Boolean _PanelIsTransparent;

        protected Boolean _PanelIsRollable;
        protected Boolean _PanelIsRolled;

        /// <summary>
        /// Size applied on the last entry into full mode, per axis, and only where that axis was
        /// not suppressed.
        /// </summary>
        protected Double _PanelFullSizeHeight;
        protected Double _PanelFullSizeWidth;
        protected Boolean _PanelIsFullable;
        protected Boolean _PanelIsFull;

        private Boolean _PanelIsDocked;

        //Dragging
        private Double _DragDropBeginX;
        /// <summary>
        /// Last cursor point of a drag in window coordinates. It advances after every move, so each
        /// step applies only the distance since the previous move.
        /// </summary>
        private Double _DragDropBeginY;
 
        //Resizing
        private Boolean _PanelIsResizableNS;
        /// <summary>
        /// Together with _PanelIsResizableNS, the per-axis resize permission set by PanelContent or
        /// the resizable properties; Panel_MouseMove checks these before arming a resize.
        /// </summary>
        private Boolean _PanelIsResizableWE;
        /// <summary>
        /// Snapshot taken at resize mouse down: the cursor point in the parent's coordinates, the
        /// panel position and the panel size. Every resize move measures its delta from this
        /// snapshot, not from the previous move.
        /// </summary>
        protected Point _InitialResizePoint;
        protected Point _InitialPositionPoint;
        protected Double _InitialWidth;
        protected Double _InitialHeight;
        /// <summary>
        /// When set, the resize helpers ignore that axis. They follow the resizable flags normally
        /// and are forced on while the panel is full, so edge dragging does not change a maximized
        /// panel.
        /// </summary>
        protected Boolean _SupressResizeNS;
        protected Boolean _SupressResizeWE;

        //Closing
        protected Boolean _PanelIsCloseable;
        protected Boolean _PanelIsClosed;

        #endregion DeclareFields

        #region InternalFields

        /// <summary>
        /// Copies the caption and border appearance from Props, builds the raised frame around
        /// PanelLayoutRoot and wires mouse tracking on it. For each caption state a supplied brush
        /// wins. Only when that brush is null are the two colours set, and each colour setter
        /// rebuilds the brush through the derived CreateCaptionBarBrush. That factory therefore
        /// runs before any derived constructor body.
        /// </summary>
        internal FloatingPanel(PanelProperties Props)
        {
            this.PanelID = Props.PanelID;

            // Set before the colours so that brushes rebuilt from them use the requested
            // orientation; this setter itself also rebuilds all three brushes from the colours
            // current at that moment.
            this.PanelCaptionBarColorGradientOrientation = Props.CaptionBarColorGradientOrientation;

            //CaptionBarBackground/InnerBorderBackgroung
            if (Props.CaptionBarBackground == null)
            {
                // Each of these setters rebuilds the brush. The first builds from the new
                // from-colour and the previous to-colour, and the second yields the final brush.
                this.PanelCaptionBarFromColor = Props.CaptionBarFromColor;
                this.PanelCaptionBarToColor = Props.CaptionBarToColor;
            }
            else
            {
                this.PanelCaptionBarBackground = Props.CaptionBarBackground;
            }

            if (Props.CaptionBarInactiveBackground == null)
            {
                this.PanelCaptionBarInactiveFromColor = Props.CaptionBarInactiveFromColor;
                this.PanelCaptionBarInactiveToColor = Props.CaptionBarInactiveToColor;
            }
            else
            {
                this.PanelCaptionBarInactiveBackground = Props.CaptionBarInactiveBackground;
            }

            if (Props.CaptionBarRolledBackground == null)
            {
                this.PanelCaptionBarRolledFromColor = Props.CaptionBarRolledFromColor;
                this.PanelCaptionBarRolledToColor = Props.CaptionBarRolledToColor;
            }
            else
            {
                this.PanelCaptionBarRolledBackground = Props.CaptionBarRolledBackground;
            }

            this.PanelInnerBorderBackground = Props.InnerBorderBackground;
            this.PanelInnerBorderInactiveBackground = Props.InnerBorderInactiveBackground;

            //Panel Transparency
            this.PanelTransparencyValue = Props.TransparencyValue;

            //3D-Effekt-Border
            Border BorderLevelA = new Border();
            BorderLevelA.BorderThickness = new Thickness(1d, 1d, 0d, 0d);
            BorderLevelA.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 212, 208, 200));
            BorderLevelA.CornerRadius = new CornerRadius(5d);

            Border BorderLevelB = new Border();
            BorderLevelB.BorderThickness = new Thickness(0d, 0d, 1d, 1d);
            BorderLevelB.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 128, 128, 128));
            BorderLevelB.CornerRadius = new CornerRadius(5d);

            Border BorderLevelC = new Border();
            BorderLevelC.BorderThickness = new Thickness(1d, 1d, 0d, 0d);
            BorderLevelC.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            BorderLevelC.CornerRadius = new CornerRadius(4d);

            Border BorderLevelD = new Border();
            BorderLevelD.BorderThickness = new Thickness(0d, 0d, 1d, 1d);
            BorderLevelD.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 64, 64, 64));
            BorderLevelD.CornerRadius = new CornerRadius(4d);

            this.PanelLayoutRoot = new Border();
            this.PanelLayoutRoot.BorderThickness = new Thickness(2d);
            this.PanelLayoutRoot.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 212, 208, 200));
            this.PanelLayoutRoot.CornerRadius = new CornerRadius(3d);

            this._3DBorderSize = 3;

            // Nesting order gives the frame: an outer light top-left edge, a grey bottom-right
            // edge, an inner white top-left edge, then the layout root with its own 2-unit border.
            this.Content = BorderLevelA;
            BorderLevelA.Child = BorderLevelB;
            BorderLevelB.Child = BorderLevelC;
            BorderLevelC.Child = this.PanelLayoutRoot;

            //RessizeDetecter
            this.PanelLayoutRoot.MouseEnter += Panel_MouseEnter;
            // Tracking is bound to the layout root inside the frame, so the hit-testing in
            // Panel_MouseMove runs only while the cursor is over that root.
            this.PanelLayoutRoot.MouseLeave += Panel_MouseLeave;

            // Attached in the constructor, so the derived roll handler runs before any handler
            // added later, since multicast delegates run in subscription order.
            this.OnPanelRoll += This_OnFloatingPanelRoll;
        }

        internal bool PanelHasAnonymousID { get; set; }

        #endregion InternalFields

        #region PublicProperties

        public String PanelID { get; set; }

        /// <summary>
        /// Returns the remembered standard position, not the live Canvas coordinates, which differ
        /// while the panel is full. Setting it moves the panel and stores the value as standard.
        /// </summary>
        public Point PanelPosition
        {
            get
            {
                return new Point(this._StandardPositionX, this._StandardPositionY);
            }
            set
            {
                this.PanelSetPositionXY(value.X, value.Y);
            }
        }

        /// <summary>
        /// X carries the width and Y the height of the remembered standard size; setting it applies
        /// both and stores them as standard.
        /// </summary>
        public Point PanelDimensions
        {
            get
            {
                return new Point(this._StandardWidth, this._StandardHeight);
            }
            set
            {
                this.PanelSetSizeWH(value.X, value.Y);
            }
        }

        public Thickness PanelBorderThickness
        {
            get
            {
                return this.PanelLayoutRoot.BorderThickness;
            }
            set
            {
                this.PanelLayoutRoot.BorderThickness = value;
            }
        }

        /// <summary>
        /// Reads and writes PanelBody.Margin, the space around the body inside its parent.
        /// </summary>
        public Thickness PanelInnerBorder
        {
            get
            {
                return this.PanelBody.Margin;
            }
            set
            {
                this.PanelBody.Margin = value;
            }
        }

        /// <summary>
        /// The PanelContent setter reads this through the virtual property, so an override changes
        /// the allowance used there.
        /// </summary>
        public virtual int HorizontalSizeDelta
        {
            get
            {
                return this._HorizontalSizeDelta;
            }
            set
            {
                this._HorizontalSizeDelta = value;
            }
        }

        public virtual int VerticalSizeDelta
        {
            get
            {
                return this._VerticalSizeDelta;
            }
            set
            {
                this._VerticalSizeDelta = value;
            }
        }

        public virtual Brush PanelInnerBorderBackground
        {
            get
            {
                return this._PanelInnerBorderBackground;
            }
            set
            {
                this._PanelInnerBorderBackground = value;
                if (OnPanelInnerBorderBackgroundChanged != null)
                {
                    this.OnPanelInnerBorderBackgroundChanged(this, new EventArgs());
                }
            }
        }

        public Brush PanelInnerBorderInactiveBackground
        {
            get
            {
                return this._PanelInnerBorderInactiveBackground;
            }
            set
            {
                this._PanelInnerBorderInactiveBackground = value;
            }
        }

        public virtual Brush PanelCaptionBarBackground
        {
            get
            {
                return this._PanelCaptionBarBackground;
            }
            set
            {
                this._PanelCaptionBarBackground = value;
                if (OnPanelCaptionBarBackgroundChanged != null)
                {
                    this.OnPanelCaptionBarBackgroundChanged(this, new EventArgs());
                }
            }
        }
        /// <summary>
        /// Setting either caption colour rebuilds the active caption brush, which also raises
        /// OnPanelCaptionBarBackgroundChanged.
        /// </summary>
        public Color PanelCaptionBarFromColor
        {
            get { return this._PanelCaptionBarFromColor; }
            set
            {
                this._PanelCaptionBarFromColor = value;
                this.UpdateCaptionBarBrush();
            }
        }
        public Color PanelCaptionBarToColor
        {
            get { return this._PanelCaptionBarToColor; }
            set
            {
                this._PanelCaptionBarToColor = value;
                this.UpdateCaptionBarBrush();
            }
        }

        /// <summary>
        /// Plain storage: assigning it directly raises no event and does not recolour the caption
        /// bar.
        /// </summary>
        public Brush PanelCaptionBarInactiveBackground { get; set; }
        public Color PanelCaptionBarInactiveFromColor
        {
            get { return this._PanelCaptionBarInactiveFromColor; }
            set
            {
                this._PanelCaptionBarInactiveFromColor = value;
                this.UpdateCaptionBarInactiveBrush();
            }
        }
        public Color PanelCaptionBarInactiveToColor
        {
            get { return this._PanelCaptionBarInactiveToColor; }
            set
            {
                this._PanelCaptionBarInactiveToColor = value;
                this.UpdateCaptionBarInactiveBrush();
            }
        }

        /// <summary>
        /// PanelRollPrepare applies this to PanelCaptionBar when the panel ends up rolled and the
        /// brush is non-null.
        /// </summary>
        public Brush PanelCaptionBarRolledBackground { get; set; }
        public Color PanelCaptionBarRolledFromColor
        {
            get { return this._PanelCaptionBarRolledFromColor; }
            set
            {
                this._PanelCaptionBarRolledFromColor = value;
                this.UpdateCaptionBarRolledBrush();
            }
        }
        public Color PanelCaptionBarRolledToColor
        {
            get { return this._PanelCaptionBarRolledToColor; }
            set
            {
                this._PanelCaptionBarRolledToColor = value;
                this.UpdateCaptionBarRolledBrush();
            }
        }

        public PanelCaptionBarColorGradientOrientation PanelCaptionBarColorGradientOrientation
        {
            get
            {
                return this._PanelCaptionBarColorGradientOrientation;
            }
            set
            {
                this._PanelCaptionBarColorGradientOrientation = value;
                this.UpdateCaptionBarBrush();
                this.UpdateCaptionBarInactiveBrush();
                this.UpdateCaptionBarRolledBrush();
            }
        }

        /// <summary>
        /// Exceptions from the derived brush factory are swallowed, leaving the previous brush in
        /// place. This also covers calls made from the base constructor, before the derived object
        /// is set up.
        /// </summary>
        protected void UpdateCaptionBarBrush()
        {
            try
            {
                this.PanelCaptionBarBackground = CreateCaptionBarBrush(this.PanelCaptionBarFromColor, this.PanelCaptionBarToColor);
            }
            catch (Exception)
            { }
        }

        protected void UpdateCaptionBarInactiveBrush()
        {
            try
            {
                this.PanelCaptionBarInactiveBackground = CreateCaptionBarBrush(this.PanelCaptionBarInactiveFromColor, this.PanelCaptionBarInactiveToColor);
            }
            catch (Exception)
            { }
        }

        protected void UpdateCaptionBarRolledBrush()
        {
            try
            {
                this.PanelCaptionBarRolledBackground = CreateCaptionBarBrush(this.PanelCaptionBarRolledFromColor, this.PanelCaptionBarRolledToColor);
            }
            catch (Exception)
            { }
        }

        protected OperatingModeEnum OperatingMode 
        {
            get
            {
                return this._OperatingMode;
            }
            set
            {
                this._OperatingMode = value;
            }
        }

        /// <summary>
        /// Classifies a point in panel coordinates into a region. FindLevel turns X and Y into the
        /// column and row indices of the intervals between the derived thresholds. A point outside
        /// the threshold span on either axis yields None.
        /// </summary>
        private void ResolveOperatingMode(Point Position, ref OperatingModeEnum OperatingMode)
        {
            Double LocX = Position.X;
            Double LocY = Position.Y;

            Double[] XThresholds = this.GetXThresholds();
            Double[] YThresholds = this.GetYThresholds();
            FloatingPanel.OperatingModeEnum[,] ResTypeDefinition = this.GetResTypeDefinition();

            Int32 LocXclass = this.FindLevel(LocX, XThresholds);
            Int32 LocYclass = this.FindLevel(LocY, YThresholds);

            if (LocXclass < 0 || LocYclass < 0)
            {
                OperatingMode = OperatingModeEnum.None;
            }
            else
            {
                OperatingMode = ResTypeDefinition[LocYclass, LocXclass];
            }
        }

        /// <summary>
        /// Only stores the value; the opacity changes the next time transparency is toggled on, not
        /// immediately.
        /// </summary>
        public Double PanelTransparencyValue
        {
            get
            {
                return this._PanelTransparencyValue;
            }
            set
            {
                if(value < 0.0 || value > 1.0)
                {
                    throw new System.ArgumentOutOfRangeException();
                }
                this._PanelTransparencyValue = value;
            }
        }

        public Boolean PanelIsTransparent
        {
            get
            {
                return this._PanelIsTransparent;
            }
            set
            {
                this.PanelTransparency(value);
            }
        }

        /// <summary>
        /// Toggles only when the requested state differs from the current one; the parameterless
        /// overload below does the switching.
        /// </summary>
        protected void PanelTransparency(Boolean SetTransparent)
        {
            if ((SetTransparent && !this.PanelIsTransparent) || (!SetTransparent && this.PanelIsTransparent))
            {
                this.PanelTransparency();
            }
        }

        /// <summary>
        /// Switches between fully opaque and PanelTransparencyValue, then raises
        /// OnPanelTransparent.
        /// </summary>
        protected void PanelTransparency()
        {
            if (this.PanelIsTransparent)
            {
                this._PanelIsTransparent = false;
                this.Opacity = 1.0;
            }
            else
            {
                this._PanelIsTransparent = true;
                this.Opacity = this.PanelTransparencyValue;
            }

            this.OnPanelTransparency_Invoke();
        }

        protected void OnPanelTransparency_Invoke()
        {
            if (this.OnPanelTransparent != null)
            {
                this.OnPanelTransparent(this, new EventArgs());
            }
        }

        public Boolean PanelIsRollable
        {
            get
            {
                return this._PanelIsRollable;
            }
            set
            {
                this._PanelIsRollable = value;
                this.PanelSetRollable();
            }
        }

        public Boolean PanelIsRolled
        {
            get
            {
                return this._PanelIsRolled;
            }
            set
            {
                this.PanelRollPrepare(value);
            }
        }

        /// <summary>
        /// Shift alone turns the roll button into a transparency toggle. The comparison is exact,
        /// so Shift together with Ctrl or Alt rolls as usual.
        /// </summary>
        protected void PanelRoll_ButtonClick(Object sender, RoutedEventArgs e)
        {
            ModifierKeys ModKeys = System.Windows.Input.Keyboard.Modifiers;

            if(ModKeys == ModifierKeys.Shift)
            {
                this.PanelTransparency();
                return;
            }

            this.PanelRollPrepare();
        }

        /// <summary>
        /// Rolls or unrolls only when the requested state differs from the current one.
        /// </summary>
        protected void PanelRollPrepare(Boolean SetRolled)
        {
            if ((SetRolled && !this.PanelIsRolled) || (!SetRolled && this.PanelIsRolled))
            {
                this.PanelRollPrepare();
            }
        }

        /// <summary>
        /// Saves the actual size as standard only when the panel is neither full nor rolled, so a
        /// full or rolled size is not taken as the size to return to. The derived PanelRoll then
        /// changes the state, and afterwards the rolled caption brush is applied if the panel is
        /// now rolled.
        /// </summary>
        protected void PanelRollPrepare()
        {
 
            if (!this.PanelIsFull && !this.PanelIsRolled)
            {
                this._StandardWidth = this.ActualWidth;
                this._StandardHeight = this.ActualHeight;
            }

            this.PanelRoll();

            if (this.PanelIsRolled && this.PanelCaptionBarRolledBackground != null)
            {
                this.PanelCaptionBar.Background = this.PanelCaptionBarRolledBackground;
            }
        }

        /// <summary>
        /// Subscribed to OnPanelRoll by the base constructor, so implementations run whenever
        /// OnPanelRoll_Invoke raises the event.
        /// </summary>
        protected abstract void This_OnFloatingPanelRoll(FloatingPanel sender, System.EventArgs e);
        
        /// <summary>
        /// Performs the roll or unroll. PanelRollPrepare reads PanelIsRolled right after this call,
        /// so the state the implementation leaves decides whether the rolled caption brush is
        /// applied.
        /// </summary>
        protected abstract void PanelRoll();
        
        protected void OnPanelRoll_Invoke()
        {
            if (this.OnPanelRoll != null)
            {
                this.OnPanelRoll(this, new EventArgs());
            }
        }

        /// <summary>
        /// Shows or hides the caption element registered under this ID; if the caption driver lists
        /// no such ID, nothing happens.
        /// </summary>
        protected void PanelSetRollable()
        {
            String LookupID = "SOLVELIN_ROLL";
            if (this.PanelCaptionDriver.UElementIDList.Contains(LookupID))
            {
                if (this.PanelIsRollable)
                {
                    this.PanelCaptionDriver.GetUIElement(LookupID).Visibility = Visibility.Visible;
                }
                else
                {
                    this.PanelCaptionDriver.GetUIElement(LookupID).Visibility = Visibility.Collapsed;
                }
            }
        }


        public Boolean PanelIsFullable
        {
            get
            {
                return this._PanelIsFullable;
            }
            set
            {
                this._PanelIsFullable = value;
                this.PanelSetFullable();
            }
        }
        
        public Boolean PanelIsFull
        {
            get
            {
                return this._PanelIsFull;
            }
            set
            {
                this.PanelFull(value);
            }
        }

        protected void PanelFull_ButtonClick(Object sender, RoutedEventArgs e)
        {
            this.PanelFull();
        }

        /// <summary>
        /// Enters or leaves full mode only when the requested state differs from the current one.
        /// </summary>
        protected void PanelFull(Boolean SetFull)
        {
            if ((SetFull && !this.PanelIsFull) || (!SetFull && this.PanelIsFull))
            {
                this.PanelFull();
            }
        }

        /// <summary>
        /// Toggles full mode. Leaving it reapplies the standard size and position, restores the
        /// per-axis suppression from the resizable flags and unrolls. Entering it saves the current
        /// size as standard unless the panel is rolled, then unrolls. For each axis that is not
        /// suppressed, it stretches the panel to the main window content, or to the content's
        /// finite maximum, and shifts it to that content's edge, without touching the standard
        /// values.
        /// </summary>
        protected void PanelFull()
        {
            if (this.PanelIsFull)
            {
                this.PanelSetSizeWH(this._StandardWidth, this._StandardHeight);
                this.PanelSetPositionXY(this._StandardPositionX, this._StandardPositionY);
                this._PanelIsFull = false;
                this._SupressResizeNS = this.PanelIsResizableNS ? false : true;
                this._SupressResizeWE = this.PanelIsResizableWE ? false : true;
                this.PanelRollPrepare(false);
            }
            else
            {
                //Remember current size
                if (!this.PanelIsRolled)
                {
                    this._StandardWidth = this.ActualWidth;
                    this._StandardHeight = this.ActualHeight;
                }

                //Scale to max width/height
                this.PanelRollPrepare(false);
                // Offset of the panel within the main window content. Subtracting it from the
                // standard Canvas position lines the panel up with that content's top-left,
                // assuming the standard Y is the current Canvas top. For example, a panel at
                // Canvas top 50 on a canvas that starts 30 below the content top has OffsetY 80,
                // and 50 - 80 = -30 puts it at the content top.
                MatrixTransform MatrixTransVisual = this.TransformToVisual(System.Windows.Application.Current.MainWindow.Content as Visual) as MatrixTransform;

                if (!this._SupressResizeNS)
                {
                    Double XHeight = ((UIElement)System.Windows.Application.Current.MainWindow.Content).RenderSize.Height;
                    Double MaxHeight = this.PanelContent.MaxHeight;

                    // An infinite MaxHeight leaves the window content height in place; a finite
                    // one replaces it as the full height.
                    if (!Double.IsInfinity(MaxHeight))
                    {
                        XHeight = MaxHeight;
                    }

                    this.PanelSetSizeH(XHeight, false);
                    this._PanelFullSizeHeight = XHeight;

                    this.PanelSetPositionY(this._StandardPositionY - MatrixTransVisual.Matrix.OffsetY, false);
                }

                if (!this._SupressResizeWE)
                {
                    Double XWidth = ((UIElement)System.Windows.Application.Current.MainWindow.Content).RenderSize.Width;
                    Double MaxWidth = this.PanelContent.MaxWidth;

                    if (!Double.IsInfinity(MaxWidth))
                    {
                        XWidth = MaxWidth;
                    }

                    this.PanelSetSizeW(XWidth, false);
                    this._PanelFullSizeWidth = XWidth;

                    this.PanelSetPositionX(this._StandardPositionX - MatrixTransVisual.Matrix.OffsetX, false);
                }

                // Both axes are then suppressed so the border resize handlers leave the stretched
                // panel alone; leaving full mode restores them from the resizable flags.
                this._PanelIsFull = true;
                this._SupressResizeNS = true;
                this._SupressResizeWE = true;
            }

            this.OnPanelFull_Invoke();
        }

        protected void OnPanelFull_Invoke()
        {
            if (this.OnPanelFull != null)
            {
                this.OnPanelFull(this, new EventArgs());
            }
        }

        /// <summary>
        /// Same show or hide rule as PanelSetRollable, for the full-size caption element.
        /// </summary>
        protected void PanelSetFullable()
        {
            String LookupID = "SOLVELIN_FULL";
            if (this.PanelCaptionDriver.UElementIDList.Contains(LookupID))
            {
                if (this.PanelIsFullable)
                {
                    this.PanelCaptionDriver.GetUIElement(LookupID).Visibility = Visibility.Visible;
                }
                else
                {
                    this.PanelCaptionDriver.GetUIElement(LookupID).Visibility = Visibility.Collapsed;
                }
            }
        }
      
        /// <summary>
        /// Get/Set Docking State
        /// </summary>
        public Boolean PanelIsDocked
        {
            get
            {
                return this._PanelIsDocked;
            }
            set
            {
                this.PanelDock(value);
            }
        }

        /// <summary>
        /// Sets the docked flag before raising OnPanelDock, so the event fires on every click even
        /// if the panel is already docked.
        /// </summary>
        protected void PanelDock_ButtonClick(Object sender, RoutedEventArgs e)
        {
            this._PanelIsDocked = true;
            this.PanelDock();
        }

        /// <summary>
        /// Stores the new state before raising the event, and does both only on a real change.
        /// </summary>
        protected void PanelDock(Boolean SetDocked)
        {
            if((SetDocked && !this.PanelIsDocked) || (!SetDocked && this.PanelIsDocked))
            {
                this._PanelIsDocked = SetDocked;
                this.PanelDock();
            }
        }

        protected void PanelDock()
        {
            this.OnPanelDock_Invoke();
        }

        protected void OnPanelDock_Invoke()
        {
            if (this.OnPanelDock != null)
            {
                this.OnPanelDock(this, new EventArgs());
            }
        }

        /// <summary>
        /// Updates the state without raising OnPanelDock, unlike the PanelIsDocked setter.
        /// </summary>
        internal void SetPanelIsDocked(Boolean PanelIsDocked)
        {
            this._PanelIsDocked = PanelIsDocked;
        }

        /// <summary>
        /// Starts a drag. It captures the mouse to the sender and swaps the down handler for the
        /// move and up handlers. It then records the start point in window coordinates through
        /// GetPosition(null). The move and up handlers are added after the capture change, so a
        /// MouseLeave on the layout root during capture, whose handler clears all drag and resize
        /// handlers, cannot remove them.
        /// </summary>
        protected virtual void DragDrop_OnMouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
        {
            Mouse.Capture(null);
            Mouse.Capture((FrameworkElement)sender);

            this.MouseLeftButtonDown -= DragDrop_OnMouseLeftButtonDown;
            this.MouseMove += DragDrop_OnMouseMove;
            this.MouseLeftButtonUp += DragDrop_OnMouseLeftButtonUp;

            this._DragDropBeginX = e.GetPosition(null).X;
            this._DragDropBeginY = e.GetPosition(null).Y;
        }

        /// <summary>
        /// Ends a drag: it releases capture, re-arms the down handler so a new drag can start, and
        /// raises OnPanelDragDropEnd.
        /// </summary>
        protected virtual void DragDrop_OnMouseLeftButtonUp(Object sender, MouseButtonEventArgs e)
        {
            Mouse.Capture(null);

            this.MouseLeftButtonUp -= DragDrop_OnMouseLeftButtonUp;
            this.MouseMove -= DragDrop_OnMouseMove;
            this.MouseLeftButtonDown += DragDrop_OnMouseLeftButtonDown;

            if (this.OnPanelDragDropEnd != null)
            {
                this.OnPanelDragDropEnd(this, new EventArgs());
            }
        }

        /// <summary>
        /// Dragging a full panel first restores its standard size and position. Moves with the
        /// cursor within 10 units of the main window content's edge are ignored, and the start
        /// point does not advance. The panel therefore stops at the edge and catches up when the
        /// cursor returns. For example, a start of (100, 100) and a cursor at (105, 98) move the
        /// panel by (+5, -2).
        /// </summary>
        protected virtual void DragDrop_OnMouseMove(Object sender, MouseEventArgs e)
        {
            if(this.PanelIsFull)
            {
                this.PanelFull(false);
            }

            if (!(this.CursorPositionIsValid(10, e)))
            {
                return;
            }

            Double XLocEnd;
            Double YLocEnd;

            XLocEnd = e.GetPosition(null).X;
            YLocEnd = e.GetPosition(null).Y;
            
            this.PanelSetPositionXY(this.PanelPosition.X + (XLocEnd - this._DragDropBeginX), this.PanelPosition.Y + (YLocEnd - this._DragDropBeginY));
            
            this._DragDropBeginX = XLocEnd;
            this._DragDropBeginY = YLocEnd;

            if (this.OnPanelDragDrop != null)
            {
                this.OnPanelDragDrop(this, new EventArgs());
            }
        }
        
        protected void PanelSetPositionXY(Double X, Double Y)
        {
            this.PanelSetPositionX(X);
            this.PanelSetPositionY(Y);
        }

        protected void PanelSetPositionX(Double Value)
        {
            this.PanelSetPositionX(Value, true);
        }

        /// <summary>
        /// Positions the panel through the Canvas attached property, which takes effect only inside
        /// a Canvas. With SetAsStandard false the position is applied but the remembered one is
        /// kept, as full mode does.
        /// </summary>
        protected void PanelSetPositionX(Double Value, Boolean SetAsStandard)
        {
            Canvas.SetLeft(this, Value);
            if (SetAsStandard)
            {
                this._StandardPositionX = Value;
            }
        }

        private void PanelSetPositionY(Double Value)
        {
            this.PanelSetPositionY(Value, true);
        }

        protected void PanelSetPositionY(Double Value, Boolean SetAsStandard)
        {
            Canvas.SetTop(this, Value);
            if (SetAsStandard)
            {
                this._StandardPositionY = Value;
            }
        }

        /// <summary>
        /// Changes only the remembered width used when leaving full mode; the current size is
        /// untouched.
        /// </summary>
        public void PanelSetStandardWidth(Double Value)
        {
            this._StandardWidth = Value; 
        }

        public void PanelSetStandardHeight(Double Value)
        {
            this._StandardHeight = Value; 
        }

        protected void PanelSetSizeWH(Double Width, Double Height)
        {
            this.PanelSetSizeW(Width, true);
            this.PanelSetSizeH(Height, true);
        }
 
        protected void PanelSetSizeW(Double Value)
        {
            this.PanelSetSizeW(Value, true);
        }

        /// <summary>
        /// With SetAsStandard false the width is applied but the remembered one is kept.
        /// </summary>
        protected void PanelSetSizeW(Double Value, Boolean SetAsStandard)
        {
            this.Width = Value;
            if (SetAsStandard)
            {
                this._StandardWidth = Value; 
            }
        }

        protected void PanelSetSizeH(Double Value)
        {
            this.PanelSetSizeH(Value, true);
        }

        protected void PanelSetSizeH(Double Value, Boolean SetAsStandard)
        {
            this.Height = Value;
            if (SetAsStandard)
            {
                this._StandardHeight = Value; 
            }
        }

        public int PanelResizeHotspot
        {
            get
            {
                return this._PanelResizeHotSpot;
            }
            set
            {
                this._PanelResizeHotSpot = value;
            }
        }

        /// <summary>
        /// True when either axis is resizable. Setting it sets both axes, which also sets both
        /// suppression flags.
        /// </summary>
        public Boolean PanelIsResizable
        {
            get
            {
                if (!this.PanelIsResizableNS && !this.PanelIsResizableWE)
                {
                    return false;
                }
                return true;

            }
            set
            {
                this.PanelIsResizableNS = value;
                this.PanelIsResizableWE = value;
            }
        }

        /// <summary>
        /// Keeps _SupressResizeNS the inverse of this flag.
        /// </summary>
        public Boolean PanelIsResizableNS
        {
            get
            {
                return this._PanelIsResizableNS;
            }
            set
            {
                this._PanelIsResizableNS = value;
                this._SupressResizeNS = value ? false : true;
            }
        }

        /// <summary>
        /// Keeps _SupressResizeWE the inverse of this flag.
        /// </summary>
        public Boolean PanelIsResizableWE
        {
            get
            {
                return this._PanelIsResizableWE;
            }
            set
            {
                this._PanelIsResizableWE = value;
                this._SupressResizeWE = value ? false : true;
            }
        }

        // Event handler for resizing on mousedown
        protected virtual void Resize_OnMouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
        {
            // OperatingMode is saved before the capture change and put back after it. A MouseLeave
            // on the layout root during capture resets it to None, and Resize_OnMouseMove needs
            // the region chosen before the press.
            OperatingModeEnum ResOrMod = this.OperatingMode;

            Mouse.Capture(null);
            Mouse.Capture((FrameworkElement)sender);

            this.OperatingMode = ResOrMod;
            this.MouseLeftButtonDown -= Resize_OnMouseLeftButtonDown;

            this.MouseMove += Resize_OnMouseMove;
            this.MouseLeftButtonUp += Resize_OnMouseLeftButtonUp;

            // Width and Height are NaN when unset, so the rendered size is used then. Parent
            // coordinates are used so that moving the panel during a left or top resize does not
            // shift the measured deltas.
            this._InitialResizePoint = e.GetPosition(this.Parent as UIElement);
            this._InitialWidth = !Double.IsNaN(this.Width) ? this.Width : this.ActualWidth;
            this._InitialHeight = !Double.IsNaN(this.Height) ? this.Height : this.ActualHeight;
            this._InitialPositionPoint = this.PanelPosition;
        }

        // Event handler for resizing on mouseup
        protected virtual void Resize_OnMouseLeftButtonUp(Object sender, MouseButtonEventArgs e)
        {
            // Ends a resize the way a drag ends: it releases capture, swaps the handlers back and
            // raises OnPanelResizeEnd.
            Mouse.Capture(null);

            this.MouseMove -= Resize_OnMouseMove;
            this.MouseLeftButtonUp -= Resize_OnMouseLeftButtonUp;
            this.MouseLeftButtonDown += Resize_OnMouseLeftButtonDown;

            if (this.OnPanelResizeEnd != null)
            {
                this.OnPanelResizeEnd(this, new EventArgs());
            }
        }

        // Event handler for resizing on mousemove
        protected virtual void Resize_OnMouseMove(Object sender, MouseEventArgs e)
        {
            // Moves near the main window content's edge are ignored, which keeps the size from the
            // last accepted move.
            if (!(this.CursorPositionIsValid(10, e)))
            {
                return;
            }

            Double DeltaX;
            Double DeltaY;

            Point XLoc = e.GetPosition((UIElement)this.Parent);
            // Deltas are measured from the press point, so each move recomputes the size from the
            // snapshot. For example, take a panel at X 100 with width 200 and drag the cursor 30
            // units right. On the left border this gives DeltaX 30, width 170 and X 130; on the
            // right border it gives width 230.
            DeltaX = XLoc.X - this._InitialResizePoint.X;
            DeltaY = XLoc.Y - this._InitialResizePoint.Y;

            // Corners combine one horizontal and one vertical edge; Header, Center and None change
            // nothing here.
            switch(this.OperatingMode)
            {
                case OperatingModeEnum.UpperLeftCorner:
                    this.ResizeLeft(DeltaX);
                    this.ResizeUpper(DeltaY);
                    break;

                case OperatingModeEnum.UpperRightCorner:
                    this.ResizeRight(DeltaX);
                    this.ResizeUpper(DeltaY);
                    break;

                case OperatingModeEnum.BottomRightCorner:
                    this.ResizeRight(DeltaX);
                    this.ResizeBottom(DeltaY);
                    break;

                case OperatingModeEnum.BottomLeftCorner:
                    this.ResizeLeft(DeltaX);
                    this.ResizeBottom(DeltaY);
                    break;

                case OperatingModeEnum.LeftBorder:
                    this.ResizeLeft(DeltaX);
                    break;

                case OperatingModeEnum.UpperBorder:
                    this.ResizeUpper(DeltaY);
                    break;

                case OperatingModeEnum.RightBorder:
                    this.ResizeRight(DeltaX);
                    break;

                case OperatingModeEnum.BottomBorder:
                    this.ResizeBottom(DeltaY);
                    break;

                case OperatingModeEnum.Header:
                    break;

                case OperatingModeEnum.Center:
                    break;

                default:
                    break;
            }

            if (this.OnPanelResize != null)
            {
                this.OnPanelResize(this, new EventArgs());
            }
        }

        /// <summary>
        /// The left and top edges shift the position by the delta and shrink the size by it, which
        /// keeps the opposite edge fixed. If the new size fails validation, neither the size nor
        /// the position changes.
        /// </summary>
        protected virtual void ResizeLeft(Double DeltaX)
        {
            if (!this._SupressResizeWE)
            {
                Double NewWidth = this._InitialWidth - DeltaX;

                if(TestMinWidth(NewWidth))
                {
                    this.PanelSetSizeW(NewWidth);
                    this.PanelSetPositionX(this._InitialPositionPoint.X + DeltaX);
                }
            }
        }

        protected virtual void ResizeUpper(Double DeltaY)
        {
            if (!this._SupressResizeNS)
            {
                Double NewHeight = this._InitialHeight - DeltaY;

                if (this.ValidateHeight(NewHeight))
                {
                    this.PanelSetSizeH(NewHeight);
                    this.PanelSetPositionY(this._InitialPositionPoint.Y + DeltaY);
                }
            }
        }

        protected virtual void ResizeRight(Double DeltaX)
        {
            if (!this._SupressResizeWE)
            {
                Double NewWidth = this._InitialWidth + DeltaX;

                if(TestMinWidth(NewWidth))
                {
                    this.PanelSetSizeW(NewWidth);
                }
            }
        }

        protected virtual void ResizeBottom(Double DeltaY)
        {
            if (!this._SupressResizeNS)
            {
                Double NewHeight = this._InitialHeight + DeltaY;

                if (this.ValidateHeight(NewHeight))
                {
                    this.PanelSetSizeH(NewHeight);
                }
            }
        }

        /// <summary>
        /// Rejects widths below _MinWidth, then checks the width the content would get against the
        /// content's MinWidth and MaxWidth. The chrome is the panel width minus the content
        /// presenter width. For example, a panel of 220 with content of 200 leaves 20, so a new
        /// width of 150 gives content 130, which is rejected if MinWidth is 140. Each limit is
        /// enforced only in the direction that would worsen it, so a panel outside the range can
        /// still move back toward it.
        /// </summary>
        protected Boolean TestMinWidth(Double NewWidth)
        {
            if(NewWidth < this._MinWidth )
            {
                return false;
            }

            // Leerer Rand um den Bodycontent
            Double XDelta = NewWidth - (this.ActualWidth - this.PanelBodyContent.ActualWidth);

            if(XDelta < this.PanelContent.MinWidth && NewWidth < this.ActualWidth)
            {
                return false;
            }

            if(XDelta > this.PanelContent.MaxWidth && NewWidth > this.ActualWidth)
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Same rule as TestMinWidth, applied to heights with _MinHeight and the content's
        /// MinHeight and MaxHeight.
        /// </summary>
        protected Boolean ValidateHeight(Double NewHeight)
        {
            if(NewHeight < this._MinHeight)
            {
                return false;
            }

            // Leerer Rand um den Bodycontent
            Double XDelta = NewHeight - (this.ActualHeight - this.PanelBodyContent.ActualHeight);

            if(XDelta < this.PanelContent.MinHeight && NewHeight < this.ActualHeight)
            {
                return false;
            }

            if(XDelta > this.PanelContent.MaxHeight && NewHeight > this.ActualHeight)
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// For ascending thresholds, returns the index i of the interval (Arry[i], Arry[i+1]] that
        /// holds Value. It returns -1 when Value is at or below the first threshold or above the
        /// last, or when the array is empty. For example, with {0, 10, 90, 100}: 5 gives 0, 50
        /// gives 1, 100 gives 2, and both 0 and 105 give -1.
        /// </summary>
        protected Int32 FindLevel(Double Value, Double[] Arry)
        {
            Int32 Level = -1;

            if(Arry.Length > 0)
            {
                if(Value >= Arry[0])
                {
                    foreach (Double ArryVal in Arry)
                    {
                        if (!(Value > ArryVal))
                        {
                            break;
                        }
                        Level++;
                    }
                }
            }

            // A value past the last threshold counts one step more than the last interval index,
            // so it is mapped to -1 like values before the first.
            if(Level > (Arry.Length - 2))
            {
                Level = -1;
            }

            return Level;
        }

        public Boolean PanelIsCloseable
        {
            get
            {
                return this._PanelIsCloseable;
            }
            set
            {
                this._PanelIsCloseable = value;
                this.PanelSetCloseable();
           }
        }

        public Boolean PanelIsClosed
        {
            get
            {
                return this._PanelIsClosed;
            }
            set
            {	
                this.PanelClose(value);
            }
        }

        /// <summary>
        /// Closes or reopens only when the requested state differs from the current one.
        /// </summary>
        protected void PanelClose(Boolean SetClosed)
        {
            if((SetClosed && !this.PanelIsClosed) || (!SetClosed && this.PanelIsClosed))
            {
                this.PanelClose();
            }
        }

        protected void PanelClose_ButtonClick(Object sender, RoutedEventArgs e)
        {
            this.PanelClose();
        }

        /// <summary>
        /// Collapses or shows the whole control; only closing raises OnPanelClose.
        /// </summary>
        protected void PanelClose()
        {
            if (this.PanelIsClosed)
            {
                this.Visibility = Visibility.Visible;
                this._PanelIsClosed = false;
            }
            else
            {
                this.Visibility = Visibility.Collapsed;
                this._PanelIsClosed = true;
                this.OnPanelClose_Invoke();
            }
        }

        protected void OnPanelClose_Invoke()
        {
            if (this.OnPanelClose != null)
            {
                this.OnPanelClose(this, new EventArgs());
            }
        }

        /// <summary>
        /// Same show or hide rule as PanelSetRollable, for the close caption element.
        /// </summary>
        protected void PanelSetCloseable()
        {
            String LookupID = "SOLVELIN_CLOSE";
            if (this.PanelCaptionDriver.UElementIDList.Contains(LookupID))
            {
                if (this.PanelIsCloseable)
                {
                    this.PanelCaptionDriver.GetUIElement(LookupID).Visibility = Visibility.Visible;
                }
                else
                {
                    this.PanelCaptionDriver.GetUIElement(LookupID).Visibility = Visibility.Collapsed;
                }
            }
        }

        public Boolean PanelIsAlwaysOnTop
        {
            get; set;
        }

        /// <summary>
        /// Brings a panel back into view: it reopens it, undocks it, which raises OnPanelDock
        /// through the setter, and unrolls it. Keyboard focus is requested only when the panel was
        /// neither closed nor docked; being rolled alone does not prevent focusing.
        /// </summary>
        public void PanelFocus()
        {
            Boolean IsOnlyFocus = true;

            if (this.PanelIsClosed)
            {
                this.PanelIsClosed = false;
                IsOnlyFocus = false;
            }

            if (this.PanelIsDocked)
            {
                this.PanelIsDocked = false;
                IsOnlyFocus = false;
            }

            if (this.PanelIsRolled)
            {
                this.PanelIsRolled = false;
            }

            if(IsOnlyFocus)
            {
                this.Focus();
            }
        }

        // Event handler for mouse enter on the layout root
        private void Panel_MouseEnter(Object sender, MouseEventArgs e)
        {
            // Hit-testing runs only while the cursor is over the layout root; the leave handler
            // detaches it again.
            this.PanelLayoutRoot.MouseMove += this.Panel_MouseMove;
        }

        // Event handler for mouse leave on the layout root
        private void Panel_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the root resets the region and removes any armed drag or resize handlers, so
            // a press outside the frame starts nothing.
            this.OperatingMode = OperatingModeEnum.None;
            this.ClearEventHandlers();
            this.PanelLayoutRoot.MouseMove -= this.Panel_MouseMove;
        }

        // Event handler for mouse move on the layout root
        private void Panel_MouseMove(Object sender, MouseEventArgs e)
        {
            // Get the position of the mouse cursor, relative to the panel.
            Point XLoc = e.GetPosition(this);
            this.Cursor = Cursors.Arrow;
            OperatingModeEnum NewOperatingMode = OperatingModeEnum.None;

            this.ResolveOperatingMode(XLoc, ref NewOperatingMode);

            // All six handlers are removed before arming the one that matches the current region.
            // This runs on every move, and adding without clearing would stack duplicate
            // subscriptions; removing a handler that is not attached has no effect.
            this.ClearEventHandlers();

            switch (NewOperatingMode)
            {
                // The header is draggable regardless of the resize flags.
                case OperatingModeEnum.Header:
                    this.MouseLeftButtonDown += this.DragDrop_OnMouseLeftButtonDown;
                    this.Cursor = Cursors.Hand;
                    break;

                case OperatingModeEnum.BottomBorder:
                    if (this.PanelIsResizableNS)
                    {
                        this.Set_ReResize_OnMouseLeftButtonDown();
                        this.Cursor = Cursors.SizeNS;
                    }
                    break;

                case OperatingModeEnum.BottomLeftCorner:
                    // Corners need only one resizable axis. The resize helpers then ignore the
                    // suppressed axis, so a corner on a panel that is resizable only horizontally
                    // changes only the width.
                    if (this.PanelIsResizable)
                    {
                        this.Set_ReResize_OnMouseLeftButtonDown();
                        this.Cursor = Cursors.SizeNESW;
                    }
                    break;

                case OperatingModeEnum.BottomRightCorner:
                    if (this.PanelIsResizable)
                    {
                        this.Set_ReResize_OnMouseLeftButtonDown();
                        this.Cursor = Cursors.SizeNWSE;
                    }
                    break;

                case OperatingModeEnum.UpperBorder:
                    if (this.PanelIsResizableNS)
                    {
                        this.Set_ReResize_OnMouseLeftButtonDown();
                        this.Cursor = Cursors.SizeNS;
                    }
                    break;

                case OperatingModeEnum.UpperLeftCorner:
                    if (this.PanelIsResizable)
                    {
                        this.Set_ReResize_OnMouseLeftButtonDown();
                        this.Cursor = Cursors.SizeNWSE;
                    }
                    break;

                case OperatingModeEnum.UpperRightCorner:
                    if (this.PanelIsResizable)
                    {
                        this.Set_ReResize_OnMouseLeftButtonDown();
                        this.Cursor = Cursors.SizeNESW;
                    }
                    break;

                case OperatingModeEnum.LeftBorder:
                    if (this.PanelIsResizableWE)
                    {
                        this.Set_ReResize_OnMouseLeftButtonDown();
                        this.Cursor = Cursors.SizeWE;
                    }
                    break;

                case OperatingModeEnum.RightBorder:
                    if (this.PanelIsResizableWE)
                    {
                        this.Set_ReResize_OnMouseLeftButtonDown();
                        this.Cursor = Cursors.SizeWE;
                    }
                    break;

                default:
                    this.Cursor = Cursors.Arrow;
                    break;
            }

            // Stored even when no handler was armed, such as a border on a non-resizable panel;
            // Resize_OnMouseMove reads it only after a resize press.
            this.OperatingMode = NewOperatingMode;
        }

        private void Set_ReResize_OnMouseLeftButtonDown()
        {
            this.MouseLeftButtonDown += this.Resize_OnMouseLeftButtonDown;
        }

        private void ClearEventHandlers()
        {
            // Remove Move Event Handler
            this.MouseLeftButtonDown -= this.DragDrop_OnMouseLeftButtonDown;
            this.MouseLeftButtonUp -= this.DragDrop_OnMouseLeftButtonUp;
            this.MouseMove -= this.DragDrop_OnMouseMove;

            // Remove Resize Event Handler
            this.MouseLeftButtonDown -= this.Resize_OnMouseLeftButtonDown;
            this.MouseLeftButtonUp -= this.Resize_OnMouseLeftButtonUp;
            this.MouseMove -= this.Resize_OnMouseMove;
        }

        public FrameworkElement PanelContent
        {
            get
            {
                return (FrameworkElement)this.PanelBodyContent.Content;
            }
            set
            {
                this.PanelBodyContent.Content = value;
                // An axis is resizable only when the content declares a nonzero minimum or a
                // finite maximum on it; with MinWidth 0 and an infinite MaxWidth the width stays
                // fixed.
                this.PanelIsResizableWE = (value.MinWidth == 0 && Double.IsInfinity(value.MaxWidth)) ? false : true;
                this.PanelIsResizableNS = (value.MinHeight == 0 && Double.IsInfinity(value.MaxHeight)) ? false : true;

                // An unset Width is NaN and fails the > 0 test, so MinWidth is used instead. For
                // example, Width NaN, MinWidth 200 and HorizontalSizeDelta 18 give a panel width
                // of 218. With neither value set, the panel width is left as it was.
                if (value.Width > 0 || value.MinWidth > 0)
                {
                    Double XWidth = (value.Width > 0) ? value.Width : value.MinWidth;
                    this.Width = XWidth + this.HorizontalSizeDelta;
                }

                if (value.Height > 0 || value.MinHeight > 0)
                {
                    Double XHeight = (value.Height > 0) ? value.Height : value.MinHeight;
                    this.Height = XHeight + this.VerticalSizeDelta;
                }
            }
        }

        /// <summary>
        /// Checks that the cursor lies at least Tolerance units inside the main window content on
        /// every side. For example, content of 800 by 600 with tolerance 10 accepts X in [10, 790]
        /// and Y in [10, 590].
        /// </summary>
        protected Boolean CursorPositionIsValid(Int32 Tolerance, MouseEventArgs e)
        {
            UIElement XUIElementMainWindowContent = System.Windows.Application.Current.MainWindow.Content as UIElement;

            Double WidthMainW;
            Double HeightMainW;

            Double TopTolerance;
            Double BottomTolerance;
            Double LeftTolerance;
            Double RightTolerance;

            WidthMainW = XUIElementMainWindowContent.RenderSize.Width;
            HeightMainW = XUIElementMainWindowContent.RenderSize.Height;

            TopTolerance = Tolerance;
            BottomTolerance = HeightMainW - Tolerance;
            LeftTolerance = Tolerance;
            RightTolerance = WidthMainW - Tolerance;

            Point CursorPosition = e.GetPosition(XUIElementMainWindowContent);
          
            if((CursorPosition.X < LeftTolerance) || (CursorPosition.X > RightTolerance) )
            {
                return false;
            }

            if((CursorPosition.Y < TopTolerance) || (CursorPosition.Y > BottomTolerance) )
            {
                return false;
            }

            return true;
        }
        #endregion PublicProperties

        #region AbstractMembers

        /// <summary>
        /// Called from the caption colour and orientation setters, including during the base
        /// constructor, before the derived constructor body has run. The Update methods swallow any
        /// exception it throws.
        /// </summary>
        protected abstract Brush CreateCaptionBarBrush(Color FromColor, Color ToColor);

        /// <summary>
        /// Called each time PanelCaptionBarSize is set.
        /// </summary>
        protected abstract void SetCaptionAreaSize();

        public Double PanelCaptionBarSize
        {
            get
            {
                return this._PanelCaptionBarSize;
            }
            set
            {
                this._PanelCaptionBarSize = value;
                this.SetCaptionAreaSize();
            }
        }

        public Border PanelLayoutRoot { get; set; }

        public Border PanelCaptionBar { get; set; }

        public TextBlock PanelTitle { get; set; }

        public FloatingPanelCaptionDriver PanelCaptionDriver { get; set; }

        public Border PanelBodyBorder { get; set; }

        public Border PanelBody { get; set; }

        /// <summary>
        /// The presenter that holds PanelContent; TestMinWidth and ValidateHeight use its actual
        /// size to work out the chrome around the content.
        /// </summary>
        internal ContentPresenter PanelBodyContent { get; set; }

        #endregion AbstractMembers

        #region AbstractMembers

        protected abstract Double GetPanelBodyBorderCornerRadius();

        /// <summary>
        /// Boundaries in panel coordinates that ResolveOperatingMode passes to FindLevel, which
        /// treats them as ascending; n boundaries give n - 1 regions on the axis.
        /// </summary>
        protected abstract Double[] GetXThresholds();

        protected abstract Double[] GetYThresholds();

        /// <summary>
        /// Indexed [row from the Y thresholds, column from the X thresholds]. It needs at least
        /// GetYThresholds().Length - 1 rows and GetXThresholds().Length - 1 columns.
        /// </summary>
        protected abstract OperatingModeEnum[,] GetResTypeDefinition();
        #endregion AbstractMembers
    }
}
