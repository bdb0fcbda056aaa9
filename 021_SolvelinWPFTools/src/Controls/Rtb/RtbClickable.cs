/*
 * Rich text box that tries to take keyboard focus on left-button release, marking the event
 * handled only when focusing fails.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Solvelin.WPFTools.Controls.Rtb
{
    public class RtbClickable : RichTextBox
    {
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            e.Handled = !Focus();
        }
    }
}
