/*
 * Shows an integer count in the CntValue text block. Setting CountValue, directly or by binding,
 * runs the change callback, which writes the number as text. The default is 0, matching the text
 * block's initial text.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Tasks;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.Query.AttributeQuery;

namespace Solvelin.WebGIS.Kernel.Query.UC
{
    public partial class CountPresenter : UserControl
    {
        public int CountValue
        {
            get { return (int)GetValue(CountValueProperty); }
            set { SetValue(CountValueProperty, value); }
        }

        public static readonly DependencyProperty CountValueProperty =
            DependencyProperty.Register("CountValue", typeof(int), typeof(CountPresenter),
            new PropertyMetadata(0, new PropertyChangedCallback(CountValue_Callback)));
        private static void CountValue_Callback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CountPresenter P = (CountPresenter)d;
            // Runs only when the value really changes, so setting the same count again does
            // nothing.
            P.CntValue.Text = ((int)e.NewValue).ToString();
        }

        public CountPresenter()
        {
            InitializeComponent();
        }

    }
}
