using System.Windows;
using System.Windows.Controls;

namespace Solvelin.FloatPanel
{
    /// <summary>
    /// Horizontal floating panel (It could be dockable in future).
    /// </summary>
    public abstract class FloatingPanelHorizontal : FloatingPanel
    {
        /// <summary>
        /// Delta for computed window width (Horizontal panel).
        /// </summary>
        private int _HorizontalSizeDelta = 44;
        /// <summary>
        /// Delta for computed window height (Vertical panel).
        /// </summary>
        private int _VerticalSizeDelta = 18;

        internal FloatingPanelHorizontal(PanelProperties Props)
            : base(Props)
        {
        }

        /// <summary>
        /// Gets or sets the horizontal size delta, which used to calculate panel full size width.
        /// </summary>
        /// <value>
        /// Horizontal size delta (Default is 44).
        /// </value>
        public override int HorizontalSizeDelta
        {
            get { return _HorizontalSizeDelta; }
            set { _HorizontalSizeDelta = value; }
        }

        /// <summary>
        /// Gets or sets the vertical size delta, which used to calculate panel full size height.
        /// </summary>
        /// <value>
        /// Vertical size delta (Default is 18).
        /// </value>
        public override int VerticalSizeDelta
        {
            get { return _VerticalSizeDelta; }
            set { _VerticalSizeDelta = value; }
        }

        /// <summary>
        /// Gets or sets the width of the panel caption area.
        /// </summary>
        /// <value>
        /// The width of the panel caption.
        /// </value>
        public GridLength PanelCaptionWidth
        {
            get { return PanelCaptionArea.Width; }
            set { PanelCaptionArea.Width = value; }
        }

        /// <summary>
        /// Gets or sets the panel caption area column.
        /// </summary>
        /// <value>
        /// The panel caption area column.
        /// </value>
        protected ColumnDefinition PanelCaptionArea { get; set; }

        /// <summary>
        /// Gets or sets a panel body area column.
        /// </summary>
        /// <value>
        /// A panel body area column.
        /// </value>
        protected ColumnDefinition PanelBodyArea { get; set; }

        /// <summary>
        /// Sets the size of the caption area.
        /// </summary>
        protected override void SetCaptionAreaSize()
        {
            this.PanelCaptionArea.Width = new GridLength(this.PanelCaptionBarSize);
        }

        /// <summary>
        /// Rolls the panel. If panel is rolled, roll down panel (restore original size). Otherwise roll panel.
        /// </summary>
        protected override void PanelRoll()
        {
            if (this.PanelIsRolled)
            {
                if (this.PanelIsFull)
                {
                    this.PanelSetSizeW((double)this._PanelFullSizeWidth, false);
                }
                else
                {
                    this.PanelSetSizeW(this._StandardWidth);
                }

                _PanelIsRolled = false;
                _SupressResizeWE = PanelIsResizableWE ? false : true;
            }
            else
            {
                this.PanelSetSizeW(this.GetPanelRolledWidth(), false);
                this.PanelCaptionBar.CornerRadius = new CornerRadius(this.GetPanelBodyBorderCornerRadius());

                _PanelIsRolled = true;
                _SupressResizeWE = true;
            }

            OnPanelRoll_Invoke();
        }

        /// <summary>
        /// Gets the size of the panel rolled width.
        /// </summary>
        /// <returns>Panel rolled width.</returns>
        protected double GetPanelRolledWidth()
        {
            return this.PanelCaptionWidth.Value + 2 * this.PanelBorderThickness.Right + this._3DBorderSize;
        }
    }
}
