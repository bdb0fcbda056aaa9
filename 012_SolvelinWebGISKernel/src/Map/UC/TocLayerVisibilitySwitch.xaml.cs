/*
 * A clickable dot that toggles IsSelected and colours CenterPoint to match: SelectedBrush when
 * selected, DefaultBrush otherwise, and MouseOverBrush while the pointer is over it. Leaving the
 * control restores the state colour.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Solvelin.WebGIS.Kernel.Map.UC
{
    public partial class TocLayerVisibilitySwitch : UserControl
    {
        /// <summary>
        /// Defaults to false, and the callback repaints only when the value changes, so CenterPoint
        /// keeps its XAML fill until the first change or mouse leave.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(TocLayerVisibilitySwitch), new PropertyMetadata(false, IsSelected_Callback)); 

        /// <summary>
        /// These are plain properties, so setting a brush repaints nothing until the next state
        /// change or mouse leave.
        /// </summary>
        public Brush DefaultBrush { get; set; }        
        public Brush SelectedBrush { get; set; }
        public Brush MouseOverBrush { get; set; }
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }


        private static void IsSelected_Callback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TocLayerVisibilitySwitch cSwitch = (TocLayerVisibilitySwitch)d;
            cSwitch.CenterPoint.Fill = (bool)e.NewValue ? cSwitch.SelectedBrush : cSwitch.DefaultBrush;
        }

        public TocLayerVisibilitySwitch()
        {
            InitializeComponent();
        }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            CenterPoint.Fill = MouseOverBrush;
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            ActualVisualState();
        }

        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The change fires IsSelected_Callback, which at once replaces the hover colour with
            // the state colour.
            IsSelected = !IsSelected;            
        }

        private void ActualVisualState()
        {
            if (IsSelected) { CenterPoint.Fill = SelectedBrush; }
            else { CenterPoint.Fill = DefaultBrush; } 
        }
    }
}
