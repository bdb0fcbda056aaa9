/*
 * Shared base for panels whose caption bar is a horizontal row above or below the body. It exposes
 * the caption row's height and rolls the panel by collapsing it to that row, then restoring it.
 * Subclass constructors must set PanelCaptionArea and PanelBodyArea, because PanelCaptionHeight
 * and SetCaptionAreaSize read PanelCaptionArea.
 */
using System.Windows;
using System.Windows.Controls;

namespace Solvelin.FloatPanel
{
    /// <summary>
    /// Interaktionslogik für FloatingPanelVertical
    /// </summary>
    public abstract class FloatingPanelVertical : FloatingPanel
    {
        #region "Panel Dimensions"

        protected RowDefinition PanelCaptionArea
        {
            get;
            set;
        }

        protected RowDefinition PanelBodyArea
        {
            get;
            set;
        }

        public GridLength PanelCaptionHeight
        {
            get
            {
                return PanelCaptionArea.Height;
            }
            set
            {
                PanelCaptionArea.Height = value;
            }
        }
        #endregion

        #region "Constructors"

        internal FloatingPanelVertical(PanelProperties Props)
            : base(Props)
        {
        }

        #endregion

        #region "PanelMethods"
        protected override void SetCaptionAreaSize()
        {
            PanelCaptionArea.Height = new GridLength(PanelCaptionBarSize);
        }

        /// <summary>
        /// When rolled, this restores the full or standard height and sets north-south resize
        /// suppression from PanelIsResizableNS. Otherwise it shrinks the panel to the rolled
        /// height, rounds every caption corner and suppresses that resizing. The flag changes
        /// before OnPanelRoll_Invoke, so handlers see the new state.
        /// </summary>
        protected override void PanelRoll()
        {
            if (PanelIsRolled)
            {
                if (PanelIsFull)
                {
                    PanelSetSizeH(_PanelFullSizeHeight, false);
                }
                else
                {
                    PanelSetSizeH(_StandardHeight);
                }
                _PanelIsRolled = false;

                _SupressResizeNS = PanelIsResizableNS ? false : true;
            }
            else
            {
                PanelSetSizeH(GetPanelRolledHeight(), false);
                PanelCaptionBar.CornerRadius = new CornerRadius(GetPanelBodyBorderCornerRadius());
                _PanelIsRolled = true;

                _SupressResizeNS = true;
            }
            OnPanelRoll_Invoke();
        }

        /// <summary>
        /// Example: a caption height of 25, a bottom border of 1 and a _3DBorderSize of 2 give 25 +
        /// 2 + 2 = 29.
        /// </summary>
        protected double GetPanelRolledHeight()
        {
            return PanelCaptionHeight.Value + 2 * PanelBorderThickness.Bottom + _3DBorderSize;
        }

        #endregion
    }
}
