/*
 * ContentControl that opens NavigateUri through the operating system shell when its content is
 * left-clicked. The click handler is attached to the content element itself and moved from the old
 * content to the new one on each change. Only content that is a UIElement reacts, so plain text
 * content and clicks on padding do nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Windows.Input;

namespace Solvelin.WPFTools.Controls
{
    public class Hyperlink : ContentControl
    {
        public static readonly DependencyProperty NavigateUriProperty =
            DependencyProperty.Register(
                 nameof(NavigateUri),
                 typeof(string),
                 typeof(Hyperlink),
                 new PropertyMetadata(string.Empty)
                 );

        public string NavigateUri
        {
            get { return (string)GetValue(NavigateUriProperty); }
            set { SetValue(NavigateUriProperty, value); }
        }

        public Hyperlink()
        {
            Cursor = Cursors.Hand;
        }


        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            if (oldContent != null && oldContent is UIElement)
            {
                ((UIElement)oldContent).MouseLeftButtonUp -= Hyperlink_MouseLeftButtonUp;
            }
            if (newContent != null && newContent is UIElement)
            {
                ((UIElement)newContent).MouseLeftButtonUp += Hyperlink_MouseLeftButtonUp;
            }
        }

        private void Hyperlink_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(NavigateUri))
            {
                // UseShellExecute lets the system open the target with its associated program,
                // such as the default browser for a web address.
                Process.Start(new ProcessStartInfo(NavigateUri) { UseShellExecute = true });
            }
        }
    }
}
