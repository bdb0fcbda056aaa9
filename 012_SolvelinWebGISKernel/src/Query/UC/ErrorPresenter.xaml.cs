/*
 * Shows a message in the MessagePresenter text block and hides itself when clicked. Setting
 * ErrMessage runs a callback that copies the new value into the text block. Clicking the border
 * collapses the whole control. Neither the callback nor the setter makes the control visible
 * again, so showing a message after a dismissal also needs Visibility set.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;


namespace Solvelin.WebGIS.Kernel.Query.UC
{
    public partial class ErrorPresenter : UserControl
    {
        
        public string ErrMessage
        {
            get { return (string)GetValue(ErrMessageProperty); }
            set
            { 
                SetValue(ErrMessageProperty, value);
            }
        }
        public static readonly DependencyProperty ErrMessageProperty =
            DependencyProperty.Register("ErrMessage", typeof(string), typeof(ErrorPresenter),
            new PropertyMetadata("",
                new PropertyChangedCallback(ErrMessage_Callback)));
        private static void ErrMessage_Callback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ErrorPresenter P = (ErrorPresenter)d;
            // A null message leaves the previous text in place instead of clearing it.
            if (e.NewValue != null)
            {
                P.MessagePresenter.Text = e.NewValue.ToString();
            }
        }



        public ErrorPresenter()
        {
            InitializeComponent();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Collapsed also frees the layout space that the message took up.
            this.Visibility = System.Windows.Visibility.Collapsed;
        }
    }
}
