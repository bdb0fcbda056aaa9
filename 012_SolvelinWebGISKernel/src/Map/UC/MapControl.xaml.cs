/*
 * Hosts the ArcGIS map with two overlays driven by the pointer: a readout of the map coordinates
 * under the cursor and an optional ring that follows the cursor. Dependency properties carry state
 * in from bindings. Each change callback pushes the new value onto named XAML elements: the layer
 * list goes to the map, and the navigation flag goes to the navigation border. The size sets the
 * ring's width, height and centring offset, and the enable flag attaches or detaches the ring's
 * mouse handlers. The ring sits on a canvas that ignores hit testing, so it never takes mouse
 * input from the map below.
 */
using System.Windows;
using System.Windows.Controls;
using Solvelin.WebGIS.Kernel.Map;
using ESRI.ArcGIS.Client;
using System.Collections.ObjectModel;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Kernel.Map.UC
{
    public partial class MapControl : UserControl
    {
        #region Dependency Properties

        /// <summary>
        /// The default is null, and the callback runs only when the value changes, so the map keeps
        /// its own layer collection until a binding supplies one.
        /// </summary>
        public static readonly DependencyProperty LayersProperty =
        DependencyProperty.Register("Layers", typeof(ObservableCollection<Layer>), typeof(MapControl),
        new PropertyMetadata(null, Layers_Callback)
        );

        private static void Layers_Callback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MapControl VzSet = (MapControl)d;
            // This is a plain downcast, so a bound collection that is not a LayerCollection throws
            // InvalidCastException here, while null passes through unchanged.
            VzSet.MyMap.Layers = (LayerCollection)(ObservableCollection<Layer>)e.NewValue;
        }

        public ObservableCollection<Layer> Layers
        {
            get { return (ObservableCollection<Layer>)GetValue(LayersProperty); }
            set { SetValue(LayersProperty, value); }
        }

        //.....................................................................................

        public static readonly DependencyProperty NavigationVisibilityProperty =
        DependencyProperty.Register("NavigationVisibility", typeof(bool), typeof(MapControl),
        new PropertyMetadata(false, NavigationVisibility_Callback)
        );

        private static void NavigationVisibility_Callback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MapControl TocControl = (MapControl)d;
            TocControl.MyNavigation.Visibility = ((bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed); 
        }

        public bool NavigationVisibility
        {
            get { return (bool)GetValue(NavigationVisibilityProperty); }
            set { SetValue(NavigationVisibilityProperty, value); }
        }

        //.....................................................................................

        public static readonly DependencyProperty SnapDistanceCursorIsEnabledProperty =
        DependencyProperty.Register("SnapDistanceCursorIsEnabled", typeof(bool), typeof(MapControl),
        new PropertyMetadata(false, SnapDistanceCursorIsEnabled_Callback)
        );

        private static void SnapDistanceCursorIsEnabled_Callback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MapControl VzSet = (MapControl)d;
            // Property callbacks fire only when the value actually changes, so an enable never
            // follows another enable, and the mouse handlers are attached at most once.
            VzSet.EnableSnappDistanceCursor((bool)e.NewValue);
        }

        public bool SnapDistanceCursorIsEnabled
        {
            get { return (bool)GetValue(SnapDistanceCursorIsEnabledProperty); }
            set { SetValue(SnapDistanceCursorIsEnabledProperty, value); }
        }
        
        //.....................................................................................

        public static readonly DependencyProperty SnapDistanceCursorSizeProperty =
        DependencyProperty.Register("SnapDistanceCursorSize", typeof(double), typeof(MapControl),
        new PropertyMetadata(-1.0, SnapDistanceCursorSize_Callback)
        );

        /// <summary>
        /// The default of -1 never reaches this callback, so until a size is set the ring has no
        /// explicit size and the offset stays 0.
        /// </summary>
        private static void SnapDistanceCursorSize_Callback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MapControl VzSet = (MapControl)d;
            // Pads the requested diameter by the stroke on both sides plus two pixels: for a size
            // of 20 and the XAML stroke of 1 this gives 20 + 2 + 2 = 24, and the offset becomes
            // 12.
            double Size = (double)e.NewValue + (2 * VzSet.SnapDistanceCursor.StrokeThickness) + 2;
            VzSet.SnapDistanceCursor.Width = Size;
            VzSet.SnapDistanceCursor.Height = Size;
            // Half the diameter is kept so the mouse-move handler can place the ring's top-left
            // corner with its centre on the pointer.
            VzSet._SnapDistanceCursorPositionOffset = Size / 2;
        }

        public double SnapDistanceCursorSize
        {
            get { return (double)GetValue(SnapDistanceCursorSizeProperty); }
            set { SetValue(SnapDistanceCursorSizeProperty, value); }
        }

        #endregion Dependency Properties

        /// <summary>
        /// Distance from the ring's centre to its top-left corner; it is written only by the size
        /// callback and read on every mouse move.
        /// </summary>
        private double _SnapDistanceCursorPositionOffset;

        //.....................................................................................

        public MapControl()
        {
            InitializeComponent();
        }

        //.....................................................................................

        private void EnableSnappDistanceCursor(bool Enable)
        {
            // Handlers go on this whole control, not on the map, so the ring also tracks the
            // pointer over the coordinate readout and the navigation panel.
            if (Enable)
            {
              this.MouseEnter += new System.Windows.Input.MouseEventHandler(SnapDistanceCursor_MouseEnter);       
              this.MouseLeave += new System.Windows.Input.MouseEventHandler(SnapDistanceCursor_MouseLeave);
              this.MouseMove += new System.Windows.Input.MouseEventHandler(SnapDistanceCursor_MouseMove);
            }
            else
            {
              // Removal with a fresh delegate works because delegates compare equal by target and
              // method.
              this.MouseEnter -= new System.Windows.Input.MouseEventHandler(SnapDistanceCursor_MouseEnter);
              this.MouseLeave -= new System.Windows.Input.MouseEventHandler(SnapDistanceCursor_MouseLeave);
              this.MouseMove -= new System.Windows.Input.MouseEventHandler(SnapDistanceCursor_MouseMove);
            }
        }

        //.....................................................................................

        private void SnapDistanceCursor_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The ring appears only on entry, so after enabling it stays collapsed until the
            // pointer next enters the control.
            SnapDistanceCursor.Visibility = SnapDistanceCursorIsEnabled ? Visibility.Visible : Visibility.Collapsed;
        }

        private void SnapDistanceCursor_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SnapDistanceCursor.Visibility = Visibility.Collapsed;
        }

        private void SnapDistanceCursor_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The position is relative to this control, which shares its top-left corner with the
            // canvas filling the grid, so subtracting the offset centres the ring: a pointer at
            // (100, 50) with offset 12 puts the corner at (88, 38).
            Point Pos = e.GetPosition(this);
            SnapDistanceCursor.SetValue(Canvas.LeftProperty, Pos.X - _SnapDistanceCursorPositionOffset);
            SnapDistanceCursor.SetValue(Canvas.TopProperty, Pos.Y - _SnapDistanceCursorPositionOffset);            
        }

        //.....................................................................................


        private void MyMap_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Until the map has an extent no conversion is attempted, and the readout keeps its
            // last text.
            if (MyMap.Extent == null)
            {
                return;
            }
            
            // The position is taken relative to MyMap because ScreenToMap converts from the map's
            // own screen space.
            Point point = e.GetPosition(this.MyMap);
            MapPoint mp = MyMap.ScreenToMap(point);
            
            if (MyMap.WrapAroundIsActive) // change the convention whereby negative longitudes are represented as 180 -> 360
            {
                mp = ESRI.ArcGIS.Client.Geometry.Geometry.NormalizeCentralMeridian(mp) as MapPoint;
            }

            // The as-cast above gives null if normalising returns something other than a point,
            // and in that case the readout is left unchanged.
            if (mp != null)
            {
                // Four decimals in the current culture, so 12.345678 shows as 12.3457, with a
                // comma as the separator under cultures that use one.
                MapCoordsX.Text = string.Format("{0:0.0000}", mp.X);
                MapCoordsY.Text = string.Format("{0:0.0000}", mp.Y);
            }
        }
    }
}
