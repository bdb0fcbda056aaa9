/*
 * A Window that shows one FloatingPanel as its content and closes itself when that panel raises
 * OnPanelClose.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Solvelin.FloatPanel.ModalPanel
{
    public class ModalPanel : Window
    {
        #region Properties
        public FloatingPanel Panel { get; private set; }
        #endregion

        internal ModalPanel(FloatingPanel cPanel)
            : base()
        {
            Panel = cPanel;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Title = null;
            // The negative margin pulls the panel 5 pixels outward on every side within the
            // window.
            Panel.Margin = new Thickness(-5);
            Panel.OnPanelClose += pPanel_OnPanelClose;
            Content = Panel;
        }

        private void pPanel_OnPanelClose(FloatingPanel sender, EventArgs e)
        {
            Close();
        }
    }
}
